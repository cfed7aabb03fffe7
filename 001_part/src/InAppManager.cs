/*
 * An empty MonoBehaviour component with only a parameterless constructor.
 */
using UnityEngine;

[System.Serializable]
public class InAppManager : MonoBehaviour
{
	public InAppManager ()
	{
	}
}
