 /*
  * Attaches this equipment to a character at Start, either by binding its skinned mesh to the
  * character's bones by name or by parenting it to the character. The character is found by name
  * in the scene, or, in tutorial mode, must be set through SetTarget before Start.
  */
 using UnityEngine;
using System;

[Serializable]
public class PlayerEquipment : MonoBehaviour
{
    public string targetName;
    public bool isCopyBones = true;
    public bool isTutorial;
    private GameObject target;

    // Use this for initialization
    virtual public void Start ()
    {
	    if (!isTutorial) target = GameObject.Find(targetName);
        if (isCopyBones)
        {
            var targetBones = target.GetComponent<SkinnedMeshRenderer>();
            Transform[] targetBonesTranseform = new Transform[targetBones.bones.Length];
            for (int i = 0; i < targetBones.bones.Length; i++)
                targetBonesTranseform[i] = targetBones.bones[i];

            var rendererBones = gameObject.GetComponent<SkinnedMeshRenderer>();
            Transform[] bones = new Transform[rendererBones.bones.Length];
            // Each own bone takes the first target bone with the same name; an unmatched bone is
            // left null.
            for (int j = 0; j < rendererBones.bones.Length; j++)
            {
                var ownerBoneName = rendererBones.bones[j].gameObject;
                for (int i = 0; i < targetBonesTranseform.Length; i++)
                {
                    var boneName = targetBonesTranseform[i].gameObject;
                    if (ownerBoneName.name == boneName.name)
                    {
                        bones[j] = targetBonesTranseform[i];
                        break;
                    }
                }
            }
            rendererBones.bones = bones;
        }
        else
        {
            // A zero local pose puts the item exactly at the target's pivot.
            transform.parent = target.transform;
            transform.localPosition = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;
            transform.localScale = Vector3.one;
        }
	}

	public virtual void SetTarget(GameObject _target)
	{
		target = _target;
	}
}
