/*
 * Runs the shop scene: it sells outfit parts, store accessories and special items, and lets the
 * player try outfits on a rotating character model. Start takes the shared profile and config
 * objects from DataManager, and every other method reads and writes those same objects. The shop
 * state is three fields: shopSelected picks the tab, shopPage picks the outfit page (0 to 3), and
 * itemIndex is the selection. From these the methods build item ids such as "Hat" + (itemIndex +
 * 1). Clicks go through ClickButton into SetSelectItem, then SetPrice and CheckHaveItem, and a
 * purchase ends in SetBuyItem and SaveData. Panels are shown by setting their local y to 0 and
 * hidden by moving it to 10000.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Update rewrites the money, heart and jewel labels every frame from shopProfile.
    /// </summary>
    public UILabel moneyLabel;
    public UILabel heartLabel;
    public UILabel jewelLabel;
    public GameObject buttonBack;
    public UISprite tabCloth;
    public UISprite tabInStore;
    public UISprite tabSpecial;
    /// <summary>
    /// Collider where a drag turns the model. A press that lands on it records firstPos, which tap
    /// detection uses later.
    /// </summary>
    public Collider sweepArea;
    public GameObject buttonRotateLeft;
    public GameObject buttonRotateRight;
    public GameObject buttonItemLeft;
    public GameObject buttonItemRight;
    public UILabel itemTitle;
    /// <summary>
    /// The four outfit pages, indexed by shopPage. SetItemPanel moves the current page to
    /// originPosX and pushes the others out to x = 1000, so this array needs at least four entries.
    /// </summary>
    public GameObject[] panelItem;
    public UIDraggablePanel itemPanelDraggable;
    /// <summary>
    /// Item buttons for each outfit part. Position i stands for the id with number i + 1 (for
    /// example "Hat1" at 0). Every entry needs child objects named "BG" and "BuyTag", because
    /// SetSelectItem and CheckHaveItem look them up by those names.
    /// </summary>
    public GameObject[] itemHead;
    public GameObject[] itemBody;
    public GameObject[] itemShoes;
    public GameObject[] itemAcc;
    /// <summary>
    /// Shares its indexes with shopProfile.storeAccessories, shopConfig.shopAccessories and
    /// instoreImage, all read with the same itemIndex.
    /// </summary>
    public GameObject[] itemInStore;
    /// <summary>
    /// Shares its indexes with shopProfile.specialItem, shopConfig.specialItems and specialImage.
    /// </summary>
    public GameObject[] itemSpecial;
    public UILabel itemDetail;
    public GameObject buttonBuybyMoney;
    public GameObject buttonBuybyJewel;
    public UILabel selectMoney;
    public UILabel selectJewel;
    /// <summary>
    /// Purchase panels, moved between y = 0 and y = 10000. Selected-buy shows prices, confirm-buy
    /// asks for confirmation, and equip-item replaces them once the item is owned.
    /// </summary>
    public Transform panelSelectedBuy;
    public Transform panelConfirmBuy;
    public Transform panelEquipItem;
    public Transform panelEquipmentShop;
    public Transform panelInStoreShop;
    public Transform panelSpecialItem;
    public Transform panelInAppPurchase;
    public Transform panelLevel;
    public UITexture instoreDetailImage;
    /// <summary>
    /// Detail pictures for store accessories. SetPrice puts the one at itemIndex onto a new
    /// material.
    /// </summary>
    public Texture[] instoreImage;
    public UITexture specialDetailImage;
    public Texture[] specialImage;
    public GameObject leftCurtain;
    public GameObject rightCurtain;
    public GameObject loadingImg;
    public GameObject screenFilter;
    public GameObject blackscreen;
    /// <summary>
    /// Only element 2 is used here. StartScene shows it, and while it is active Update ignores
    /// Escape.
    /// </summary>
    public GameObject[] cheerPopUpMenu;
    public UILabel creditText;
    public GameObject productAndroid;
    public GameObject productIphone;
    public GameObject dialogPanel;
    public UILabel dialogText;
    public GameObject dialogButton;
    public UILabel labelSpeed;
    public UILabel labelSolve;
    public UILabel labelServe;
    public UILabel labelMoney;
    public UILabel askLabel;
    public UILabel tidaLevel;
    public UILabel levelLabel;
    public GameObject levelMaxLabel;
    public GameObject nextLevel;
    public GameObject expPanel;
    /// <summary>
    /// Experience UI pieces. SetLevelPanel deactivates all of them once the level reaches 10.
    /// </summary>
    public GameObject[] expUI;
    public UILabel expLabel;
    public GameObject abilitySprite;
    public GameObject additionLabel;
    private string dialogID;
    /// <summary>
    /// Holds "cloth", "instore" or "special". SetPrice, SetBuyItem and CheckHaveItem use it to
    /// choose their branch, and Update uses it to choose tab sprites.
    /// </summary>
    private string shopSelected;
    /// <summary>
    /// 0 is head, 1 body, 2 shoes, 3 accessories. The arrow buttons change it by one, and Update
    /// hides the arrow at each end, which is what keeps it between 0 and 3.
    /// </summary>
    private int shopPage;
    /// <summary>
    /// Zero-based selection in the current list, with -1 meaning no selection. Item ids use
    /// itemIndex + 1, so index 2 on the shoes page becomes "Shoes3".
    /// </summary>
    private int itemIndex;
    /// <summary>
    /// Prices of the selected item. SetPrice zeroes them when nothing is selected, and a price of 0
    /// or below disables that buy button's collider.
    /// </summary>
    private int selectedPriceMoney;
    private int selectedPriceJewel;
    /// <summary>
    /// Set to "money" or "jewel" when the confirm panel opens. SetBuyItem takes the price from the
    /// matching balance and deducts nothing if the value is neither.
    /// </summary>
    private string selectedCurrency;
    /// <summary>
    /// Local x where the visible outfit page sits.
    /// </summary>
    private float originPosX;
    private DataManager dataManager;
    private ShopConfig shopConfig;
    private ShopProfile shopProfile;
    private ItemConfig itemConfig;
    private PlayerProfile playerProfile;
    private AchievementManager acheivement;
    /// <summary>
    /// Point balance last reported to callbackGetPoint. SpendCredit lowers it locally after each
    /// spend.
    /// </summary>
    private int creditPoint;
    /// <summary>
    /// SetItemPanel sets texture 1 on this material, and equipping or trying on a body part
    /// switches it to texture 0.
    /// </summary>
    public Material tidaMat;
    public Texture[] tidaTex;
    public GameObject tida;
    public GameObject[] heads;
    public GameObject[] bodies;
    public GameObject[] shoes;
    public GameObject[] accs;
    /// <summary>
    /// Instances placed on the model: slot 0 head, 1 body, 2 shoes, 3 accessory. The old instance
    /// is destroyed before a slot is filled again.
    /// </summary>
    private GameObject[] _equip;
    /// <summary>
    /// Raised by SpendCredit and cleared on the next Update, which closes the in-app panel and
    /// shows the success dialog.
    /// </summary>
    private bool isShowDialog;
    /// <summary>
    /// Display strings built by SetPlayerStat and copied into the stat labels on every Update.
    /// </summary>
    private string statSpeed;
    private string statSolve;
    private string statServe;
    private string statMoney;
    /// <summary>
    /// Stats of the item being previewed. When all four are zero, SetPlayerStat shows plain totals
    /// with no difference marks.
    /// </summary>
    private int inSpeed;
    private int inSolve;
    private int inServe;
    private int inMoney;
    /// <summary>
    /// Slot name compared with Equipment.Type: "Head", "Body", "Shoes" or "Acc". SetPlayerStat
    /// leaves this slot out of its equipped-stat sum so a previewed item can replace it. Update
    /// sets it again every frame from shopPage.
    /// </summary>
    private string equipPart;
    public AudioListener listener;
    public AudioSource sfx;
    public AudioClip loadingSound;
    public AudioClip getJewelSound;
    /// <summary>
    /// Allows Escape to leave the scene. It is false while a curtain moves or while the level or
    /// in-app panel covers the model.
    /// </summary>
    private bool canBack;
    /// <summary>
    /// Screen position of the last press that hit sweepArea. The release position is compared with
    /// it to tell a tap from a drag.
    /// </summary>
    private Vector3 firstPos;
    private Vector3 fingerRelative;
    /// <summary>
    /// Seconds the mouse button has been held. A release counts as a tap only if this is below 0.2.
    /// </summary>
    private float clickTime;
    
    /// <summary>
    /// Sets the starting state: outfit tab, page 0, pages placed at x = -260, four empty model
    /// slots, and Escape allowed.
    /// </summary>
    public ShopManager()
    {
        this.dialogID = string.Empty;
        this.shopSelected = "cloth";
        this.originPosX = -260;
        this._equip = (new GameObject[4]);
        this.equipPart = "head";
        this.canBack = true;
    }
    
    /// <summary>
    /// The DataManager references have to be taken first, because CheckHaveItem, SetItemPanel and
    /// the calls after them all read shopProfile and the configs.
    /// </summary>
    public virtual void Start()
    {
        // The scene must contain objects with these exact names. Without them, Find returns null
        // and the GetComponent call fails.
        this.dataManager = (DataManager)GameObject.Find("DatabaseListener").GetComponent(typeof(DataManager));
        this.acheivement = (AchievementManager)GameObject.Find("AchievementListener").GetComponent(typeof(AchievementManager));
        // The Android product list is shown and the iPhone list is hidden.
        this.productAndroid.SetActiveRecursively(true);
        this.productIphone.SetActiveRecursively(false);
        this.shopConfig = this.dataManager.shopConfig;
        this.shopProfile = this.dataManager.shopProfile;
        this.itemConfig = this.dataManager.itemConfig;
        this.playerProfile = this.dataManager.player;
        // SetItemPanel leaves itemIndex at -1. SetInStoreShop then passes that -1 to
        // SetSelectItem, which clears any in-store highlight and shows no purchase panel.
        this.CheckHaveItem();
        this.SetItemPanel();
        this.SetInStoreShop();
        // The curtain runs as a coroutine, so Start keeps going right away. SetHaveSpecial and
        // SetLevelPanel therefore run before the curtains have opened.
        this.StartCoroutine_Auto(this.StartScene());
        this.SetHaveSpecial();
        // The global listener volume follows the shared sound setting: 1 when sound is on, 0 when
        // it is off.
        if (SoundManager.soundOn) AudioListener.volume = 1f; else AudioListener.volume = 0f;
        this.askLabel.text = TextManager.GetText("ExitTutorial");
        this.SetLevelPanel();
    }
    
    /// <summary>
    /// Waits for the curtains to open, sets the tutorial mode to Shop, and loops the model's
    /// "stand2" animation.
    /// </summary>
    public virtual System.Collections.IEnumerator StartScene()
    {
        yield return this.StartCoroutine_Auto(this.MoveCurtain(1));
        TutorialManager.mode = TutorialMode.Shop;
        this.tida.animation["stand2"].wrapMode = WrapMode.Loop;
        this.tida.animation.Play("stand2");
        // While the profile's TutorialShop value is 0, three jewels are added, saved at once, and
        // announced with a dialog and a sound. This method does not change TutorialShop itself.
        if (this.dataManager.player.profile[0].TutorialShop == 0)
        {
            this.shopProfile.myJewel = (this.shopProfile.myJewel + 3);
            this.dataManager.SaveData();
            this.dialogText.text = TextManager.GetText("GetJewelFromTutorialShop");
            this.dialogPanel.SetActiveRecursively(true);
            SoundManager.PlaySound(this.sfx, this.getJewelSound, false);
        }

        // Once the tutorial value is 1 and the player holds fewer than three jewels, popup 2
        // appears. That popup also blocks Escape in Update.
        if (this.shopProfile.myJewel < 3)
            if (this.dataManager.player.profile[0].TutorialShop == 1)
                this.cheerPopUpMenu[2].SetActiveRecursively(true);
    }
    
    /// <summary>
    /// Runs every frame. It copies balances and stat strings to labels, sets tab and page visuals,
    /// handles touch or mouse input, shows a pending purchase dialog, and checks Escape.
    /// </summary>
    public virtual void Update()
    {
        this.moneyLabel.text = this.shopProfile.myMoney.ToString();
        this.heartLabel.text = this.shopProfile.myHappy.ToString();
        this.jewelLabel.text = this.shopProfile.myJewel.ToString();
        this.creditText.text = this.creditPoint.ToString();
        this.labelSpeed.text = this.statSpeed;
        this.labelSolve.text = this.statSolve;
        this.labelServe.text = this.statServe;
        this.labelMoney.text = this.statMoney;
        // A value outside the three tab names leaves the tab sprites as they were.
        switch (this.shopSelected)
        {
            case "cloth":
            {
                this.tabCloth.spriteName = "friend1";
                this.tabInStore.spriteName = "book2";
                this.tabSpecial.spriteName = "star2";
                break;
            }
            case "instore":
            {
                this.tabCloth.spriteName = "friend2";
                this.tabInStore.spriteName = "book1";
                this.tabSpecial.spriteName = "star2";
                break;
            }
            case "special":
            {
                this.tabCloth.spriteName = "friend2";
                this.tabInStore.spriteName = "book2";
                this.tabSpecial.spriteName = "star1";
                break;
            }
        }

        // ClickButton never clamps shopPage. Hiding the left arrow on page 0 and the right arrow
        // on page 3 is what keeps the page in range.
        switch (this.shopPage)
        {
            case 0:
            {
                this.buttonItemLeft.SetActiveRecursively(false);
                this.buttonItemRight.SetActiveRecursively(true);
                this.itemTitle.text = "Head";
                this.equipPart = "Head";
                break;
            }
            case 1:
            {
                this.buttonItemLeft.SetActiveRecursively(true);
                this.buttonItemRight.SetActiveRecursively(true);
                this.itemTitle.text = "Body";
                this.equipPart = "Body";
                break;
            }
            case 2:
            {
                this.buttonItemLeft.SetActiveRecursively(true);
                this.buttonItemRight.SetActiveRecursively(true);
                this.itemTitle.text = "Shoes";
                this.equipPart = "Shoes";
                break;
            }
            case 3:
            {
                this.buttonItemLeft.SetActiveRecursively(true);
                this.buttonItemRight.SetActiveRecursively(false);
                this.itemTitle.text = "Accessories";
                this.equipPart = "Acc";
                break;
            }
        }

        // Touch input wins: mouse input is read only on frames with no touches.
        Touch[] touches = Input.touches;
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < touches.Length; i++)
            {
                // A held or moving finger passes its horizontal delta on to drive rotation.
                if (touches[i].phase == TouchPhase.Stationary || touches[i].phase == TouchPhase.Moved)
                {
                    this.InteractiveInput(touches[i].position, touches[i].deltaPosition.x);
                }

                if (touches[i].phase == TouchPhase.Began)
                {
                    this.ClickButtonDown(touches[i].position);
                }

                // A touch that ends with Input.mousePosition under 10 pixels from firstPos counts
                // as a tap. It opens the level panel, moves the model out of view, and disables
                // Escape.
                if (touches[i].phase == TouchPhase.Ended)
                {
                    this.fingerRelative = (Input.mousePosition - this.firstPos);
                    if (this.fingerRelative.magnitude < 10)
                    {
                        Vector3 pos = this.panelLevel.localPosition;
                        pos.y = 0;
                        this.panelLevel.localPosition = pos;
                        pos = this.tida.transform.localPosition;
                        pos.y = 10000;
                        this.tida.transform.localPosition = pos;
                        this.canBack = false;
                    }
                }
            }
        }
        else
        {
            // Rotation uses the "Mouse X" axis as the drag delta. GetMouseButton is also true on
            // the press frame, so that frame's time is added before the reset just below sets
            // clickTime to 0.
            if (Input.GetMouseButton(0))
            {
                this.InteractiveInput(Input.mousePosition, Input.GetAxis("Mouse X"));
                this.clickTime += Time.deltaTime;
            }

            if (Input.GetMouseButtonDown(0))
            {
                this.clickTime = 0;
                this.ClickButtonDown(Input.mousePosition);
            }

            // A release counts as a tap only if it is under 20 pixels from firstPos and under 0.2
            // s long. For example, 15 px in 0.1 s opens the level panel, but 15 px held for 0.3 s
            // does not.
            if (Input.GetMouseButtonUp(0))
            {
                this.fingerRelative = (Input.mousePosition - this.firstPos);
                if (this.fingerRelative.magnitude < 20 && this.clickTime < 0.2f)
                {
                    Vector3 pos = this.panelLevel.localPosition;
                    pos.y = 0;
                    this.panelLevel.localPosition = pos;
                    pos = this.tida.transform.localPosition;
                    pos.y = 10000;
                    this.tida.transform.localPosition = pos;
                    this.canBack = false;
                }
            }
        }

        // Shows the purchase message once for each successful SpendCredit and brings the model
        // back into view.
        if (this.isShowDialog)
        {
            this.isShowDialog = false;
            Vector3 pos = this.panelInAppPurchase.localPosition;
            pos.y = 10000;
            this.panelInAppPurchase.localPosition = pos;
            pos = this.tida.transform.localPosition;
            pos.y = 0;
            this.tida.transform.localPosition = pos;
            this.dialogText.text = TextManager.GetText("PurchaseSuccess");
            this.dialogPanel.SetActiveRecursively(true);
        }

        // Escape goes to "NewMenu" only when canBack is true, no tutorial is showing, and popup 2
        // is inactive.
        if (Input.GetKeyUp(KeyCode.Escape) && this.canBack
            && !TutorialManager.isShowTutorial
            && !this.cheerPopUpMenu[2].active)
            this.StartCoroutine_Auto(this.LoadScene("NewMenu"));
    }
    
    /// <summary>
    /// Casts a ray of up to 100 units from the object named "Camera". firstPos changes only when
    /// the first hit is sweepArea; a press anywhere else leaves the earlier value in place.
    /// </summary>
    public virtual void ClickButtonDown(Vector2 fingerPos)
    {
        Camera camera = GameObject.Find("Camera").camera;
        Ray ray = camera.ScreenPointToRay(fingerPos);
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(ray, out hit, 100))
            if (hit.collider == this.sweepArea)
                this.firstPos = fingerPos;
    }
    
    /// <summary>
    /// Turns the model while a pointer is held. The rotate buttons turn it at 54 degrees per
    /// second, and a drag on sweepArea turns it in proportion to the horizontal delta.
    /// </summary>
    public virtual void InteractiveInput(Vector2 fingerPos, float deltaPosition)
    {
        Camera camera = GameObject.Find("Camera").camera;
        Ray ray = camera.ScreenPointToRay(fingerPos);
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(ray, out hit, 100))
        {
            if (hit.collider.gameObject == this.buttonRotateLeft)
            {
                float rotateY = this.tida.transform.localEulerAngles.y + (Time.deltaTime * 54);
                Vector3 angles = this.tida.transform.localEulerAngles;
                angles.y = rotateY;
                this.tida.transform.localEulerAngles = angles;
                // Starts again at 0 once the angle reaches 360, so the left button keeps turning
                // in one direction.
                if (!(this.tida.transform.localEulerAngles.y < 360))
                {
                    angles = this.tida.transform.localEulerAngles;
                    angles.y = 0;
                    this.tida.transform.localEulerAngles = angles;
                }
            }

            if (hit.collider.gameObject == this.buttonRotateRight)
            {
                float rotateY = this.tida.transform.localEulerAngles.y - (Time.deltaTime * 54);
                Vector3 angles = this.tida.transform.localEulerAngles;
                angles.y = rotateY;
                this.tida.transform.localEulerAngles = angles;
                // The right button turns the other way, and an angle at or below 0 is set back to
                // 360.
                if (!(this.tida.transform.localEulerAngles.y > 0))
                {
                    angles = this.tida.transform.localEulerAngles;
                    angles.y = 360;
                    this.tida.transform.localEulerAngles = angles;
                }
            }

            if (hit.collider == this.sweepArea)
            {
                // The sign is flipped, so a drag to the right lowers the angle. For example, at dt
                // = 0.0167 with a delta of 10, the change is 54 × 0.0167 × -10, about -9 degrees.
                float rotateY = this.tida.transform.localEulerAngles.y + ((Time.deltaTime * 54) * -deltaPosition);
                Vector3 angles = this.tida.transform.localEulerAngles;
                angles.y = rotateY;
                this.tida.transform.localEulerAngles = angles;
                // Keeps the angle from a drag between 0 and 360 at both ends.
                if (!(this.tida.transform.localEulerAngles.y <= 360))
                {
                    angles = this.tida.transform.localEulerAngles;
                    angles.y = 0;
                    this.tida.transform.localEulerAngles = angles;
                }

                if (!(this.tida.transform.localEulerAngles.y >= 0))
                {
                    angles = this.tida.transform.localEulerAngles;
                    angles.y = 360;
                    this.tida.transform.localEulerAngles = angles;
                }
            }
        }
    }
    
    /// <summary>
    /// Receives each clicked UI object. Every check below runs on its own with no else, and buttons
    /// are matched either by reference or by object name.
    /// </summary>
    public virtual void ClickButton(GameObject button)
    {
        // Starts the curtain close and then loads the menu scene. The rest of this method still
        // runs for this click.
        if (button == this.buttonBack) this.StartCoroutine_Auto(this.LoadScene("NewMenu"));
        // Setting itemIndex to -1 before SetItemPanel makes the current outfit page reappear with
        // nothing selected. shopPage keeps its value.
        if (button.name == "ButtonCloth")
        {
            this.shopSelected = "cloth";
            this.itemIndex = -1;
            this.SetItemPanel();
            Vector3 pos = this.panelEquipmentShop.localPosition;
            pos.y = 0;
            this.panelEquipmentShop.localPosition = pos;
            pos = this.panelInStoreShop.localPosition;
            pos.y = 10000;
            this.panelInStoreShop.localPosition = pos;
            pos = this.panelSpecialItem.localPosition;
            pos.y = 10000;
            this.panelSpecialItem.localPosition = pos;
        }

        // Selects the first store accessory at once, which fills in its price, detail image and
        // purchase panel.
        if (button.name == "ButtonInStore")
        {
            this.shopSelected = "instore";
            this.itemIndex = 0;
            this.SetSelectItem(this.itemInStore, this.itemIndex);
            Vector3 pos = this.panelInStoreShop.localPosition;
            pos.y = 0;
            this.panelInStoreShop.localPosition = pos;
            pos = this.panelEquipmentShop.localPosition;
            pos.y = 10000;
            this.panelEquipmentShop.localPosition = pos;
            pos = this.panelSpecialItem.localPosition;
            pos.y = 10000;
            this.panelSpecialItem.localPosition = pos;
        }

        if (button.name == "ButtonSpecial")
        {
            this.shopSelected = "special";
            this.itemIndex = 0;
            this.SetSelectItem(this.itemSpecial, this.itemIndex);
            Vector3 pos = this.panelSpecialItem.localPosition;
            pos.y = 0;
            this.panelSpecialItem.localPosition = pos;
            pos = this.panelInStoreShop.localPosition;
            pos.y = 10000;
            this.panelInStoreShop.localPosition = pos;
            pos = this.panelEquipmentShop.localPosition;
            pos.y = 10000;
            this.panelEquipmentShop.localPosition = pos;
        }

        // Opens the in-app panel, hides the model, blocks Escape, and asks for the point balance,
        // which arrives later through callbackGetPoint.
        if (button.name == "ButtonInAppPurchase")
        {
            Vector3 pos = this.panelInAppPurchase.localPosition;
            pos.y = 0;
            this.panelInAppPurchase.localPosition = pos;
            pos = this.tida.transform.localPosition;
            pos.y = 10000;
            this.tida.transform.localPosition = pos;
            this.canBack = false;
            PurchaseManager.GetPoint(this.callbackGetPoint);
        }

        if (button.name == "ButtonCloseInApp")
        {
            Vector3 pos = this.panelInAppPurchase.localPosition;
            pos.y = 10000;
            this.panelInAppPurchase.localPosition = pos;
            pos = this.tida.transform.localPosition;
            pos.y = 0;
            this.tida.transform.localPosition = pos;
            this.canBack = true;
        }

        if (button.name == "ButtonLevel")
        {
            Vector3 pos = this.panelLevel.localPosition;
            pos.y = 0;
            this.panelLevel.localPosition = pos;
            pos = this.tida.transform.localPosition;
            pos.y = 10000;
            this.tida.transform.localPosition = pos;
            this.canBack = false;
        }

        if (button.name == "ButtonCloseLevel")
        {
            Vector3 pos = this.panelLevel.localPosition;
            pos.y = 10000;
            this.panelLevel.localPosition = pos;
            pos = this.tida.transform.localPosition;
            pos.y = 0;
            this.tida.transform.localPosition = pos;
            this.canBack = true;
        }

        // Buying is allowed when the price equals the balance, so an item costing 50 can be bought
        // with exactly 50. When money is short, the in-app panel opens instead.
        if (button == this.buttonBuybyMoney)
        {
            if (this.selectedPriceMoney <= this.shopProfile.myMoney)
            {
                Vector3 pos = this.panelSelectedBuy.localPosition;
                pos.y = 10000;
                this.panelSelectedBuy.localPosition = pos;
                pos = this.panelConfirmBuy.localPosition;
                pos.y = 0;
                this.panelConfirmBuy.localPosition = pos;
                this.selectedCurrency = "money";
            }
            else
            {
                Vector3 pos = this.panelInAppPurchase.localPosition;
                pos.y = 0;
                this.panelInAppPurchase.localPosition = pos;
                pos = this.tida.transform.localPosition;
                pos.y = 10000;
                this.tida.transform.localPosition = pos;
            }
        }

        // Works the same way as the money button, but with jewels and the jewel price.
        if (button == this.buttonBuybyJewel)
        {
            if (this.selectedPriceJewel <= this.shopProfile.myJewel)
            {
                Vector3 pos = this.panelSelectedBuy.localPosition;
                pos.y = 10000;
                this.panelSelectedBuy.localPosition = pos;
                pos = this.panelConfirmBuy.localPosition;
                pos.y = 0;
                this.panelConfirmBuy.localPosition = pos;
                this.selectedCurrency = "jewel";
            }
            else
            {
                Vector3 pos = this.panelInAppPurchase.localPosition;
                pos.y = 0;
                this.panelInAppPurchase.localPosition = pos;
                pos = this.tida.transform.localPosition;
                pos.y = 10000;
                this.tida.transform.localPosition = pos;
            }
        }

        if (button.name == "ButtonCancelBuy")
        {
            Vector3 pos = this.panelConfirmBuy.localPosition;
            pos.y = 10000;
            this.panelConfirmBuy.localPosition = pos;
            pos = this.panelSelectedBuy.localPosition;
            pos.y = 0;
            this.panelSelectedBuy.localPosition = pos;
        }

        // Puts the selection panel back first. SetBuyItem then charges and saves, and
        // CheckHaveItem refreshes the tags, which for an outfit part swaps in the equip panel.
        if (button.name == "ButtonConfirmBuy")
        {
            Vector3 pos = this.panelConfirmBuy.localPosition;
            pos.y = 10000;
            this.panelConfirmBuy.localPosition = pos;
            pos = this.panelSelectedBuy.localPosition;
            pos.y = 0;
            this.panelSelectedBuy.localPosition = pos;
            this.SetBuyItem();
            this.CheckHaveItem();
        }

        // The equip sprite toggles the selected outfit part on or off. The name matches the child
        // that SetEquipItem looks up.
        if (button.name == "Sprite (Equip)")
        {
            this.SetEquipItem(this.itemIndex, true);
        }

        if (button == this.buttonItemLeft)
        {
            this.shopPage--;
            this.SetItemPanel();
        }

        if (button == this.buttonItemRight)
        {
            this.shopPage++;
            this.SetItemPanel();
        }

        // Choosing a different head item tries it on the model and selects it. Choosing the
        // selected one again runs SetItemPanel, which clears the selection and rebuilds the worn
        // models. The same pattern applies to body, shoes and accessories below.
        for (int i = 0; i < this.itemHead.Length; i++)
        {
            if (button == this.itemHead[i])
                if (this.itemIndex != i)
                {
                    this.TryEquipment("head", i);
                    this.SetSelectItem(this.itemHead, i);
                }
                else
                {
                    this.SetItemPanel();
                }
        }

        for (int j = 0; j < this.itemBody.Length; j++)
        {
            if (button == this.itemBody[j])
                if (this.itemIndex != j)
                {
                    this.TryEquipment("body", j);
                    this.SetSelectItem(this.itemBody, j);
                }
                else
                {
                    this.SetItemPanel();
                }
        }

        for (int k = 0; k < this.itemShoes.Length; k++)
        {
            if (button == this.itemShoes[k])
                if (this.itemIndex != k)
                {
                    this.TryEquipment("shoes", k);
                    this.SetSelectItem(this.itemShoes, k);
                }
                else
                {
                    this.SetItemPanel();
                }
        }

        for (int l = 0; l < this.itemAcc.Length; l++)
        {
            if (button == this.itemAcc[l])
                if (this.itemIndex != l)
                {
                    this.TryEquipment("acc", l);
                    this.SetSelectItem(this.itemAcc, l);
                }
                else
                {
                    this.SetItemPanel();
                }
        }

        // Store accessories are only selected and logged. They have no model preview.
        for (int m = 0; m < this.itemInStore.Length; m++)
        {
            if (button == this.itemInStore[m])
            {
                Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(button.name, " : "), m));
                this.SetSelectItem(this.itemInStore, m);
            }
        }

        for (int n = 0; n < this.itemSpecial.Length; n++)
        {
            if (button == this.itemSpecial[n])
            {
                this.SetSelectItem(this.itemSpecial, n);
            }
        }

        // The dialog's button closes the dialog.
        if (button == this.dialogButton) this.dialogPanel.SetActiveRecursively(false);
    }
    
    /// <summary>
    /// Shows the loading overlays, hides the in-app panel and brings the model back. The product id
    /// is not used in this method.
    /// </summary>
    public virtual void PurchaseProduct(string p_id)
    {
        this.screenFilter.SetActiveRecursively(true);
        this.blackscreen.SetActiveRecursively(true);
        this.loadingImg.SetActiveRecursively(true);
        Vector3 pos = this.panelInAppPurchase.localPosition;
        pos.y = 10000;
        this.panelInAppPurchase.localPosition = pos;
        pos = this.tida.transform.localPosition;
        pos.y = 0;
        this.tida.transform.localPosition = pos;
    }
    
    /// <summary>
    /// Maps product names to a point cost and a jewel reward. For example, "Product03" costs 4
    /// points for 8 jewels. A name that matches nothing does nothing.
    /// </summary>
    public virtual void BuyInApp(GameObject button)
    {
        if (button.name == "Product01") this.SpendCredit(1, 1);
        if (button.name == "Product02") this.SpendCredit(2, 3);
        if (button.name == "Product03") this.SpendCredit(4, 8);
        if (button.name == "Product04") this.SpendCredit(6, 14);
        if (button.name == "Product05") this.SpendCredit(8, 21);
        if (button.name == "Product06") this.SpendCredit(10, 30);
        if (button.name == "FreeCredit") PurchaseManager.ShowOffer();
    }
    
    /// <summary>
    /// Performs tutorial steps by name, mirroring the ClickButton branches for the special tab.
    /// Step names are matched exactly as written.
    /// </summary>
    public virtual void Tutorial(string step)
    {
        switch (step)
        {
            case "SelectSpecial":
            {
                this.shopSelected = "special";
                this.itemIndex = 0;
                this.SetSelectItem(this.itemSpecial, this.itemIndex);
                Vector3 pos = this.panelSpecialItem.localPosition;
                pos.y = 0;
                this.panelSpecialItem.localPosition = pos;
                pos = this.panelInStoreShop.localPosition;
                pos.y = 10000;
                this.panelInStoreShop.localPosition = pos;
                pos = this.panelEquipmentShop.localPosition;
                pos.y = 10000;
                this.panelEquipmentShop.localPosition = pos;
                break;
            }
            case "SelectItem":
            {
                this.SetSelectItem(this.itemSpecial, 0);
                break;
            }
            // Opens the confirm panel directly and takes the jewel price from the first special
            // item. No balance check is made, unlike the jewel button in ClickButton.
            case "SelectCerrency":
            {
                Vector3 pos = this.panelSelectedBuy.localPosition;
                pos.y = 10000;
                this.panelSelectedBuy.localPosition = pos;
                pos = this.panelConfirmBuy.localPosition;
                pos.y = 0;
                this.panelConfirmBuy.localPosition = pos;
                this.selectedCurrency = "jewel";
                this.selectedPriceJewel = this.shopConfig.specialItems[0].JewelPrice;
                break;
            }
            // Works like ButtonConfirmBuy: it deducts the jewel price set by the previous step,
            // marks the item as owned, and saves.
            case "BuyItem":
            {
                Vector3 pos = this.panelConfirmBuy.localPosition;
                pos.y = 10000;
                this.panelConfirmBuy.localPosition = pos;
                pos = this.panelSelectedBuy.localPosition;
                pos.y = 0;
                this.panelSelectedBuy.localPosition = pos;
                this.SetBuyItem();
                this.CheckHaveItem();
                break;
            }
        }
    }
    
    /// <summary>
    /// Loads the scene only after the closing curtain coroutine has finished, about two seconds
    /// including its waits.
    /// </summary>
    public virtual System.Collections.IEnumerator LoadScene(string scene)
    {
        yield return this.StartCoroutine_Auto(this.MoveCurtain(0));
        Application.LoadLevel(scene);
    }
    
    /// <summary>
    /// Shows the outfit page for shopPage, clears the selection, drops any preview, and rebuilds
    /// the stats and worn models from saved status.
    /// </summary>
    public virtual void SetItemPanel()
    {
        for (int i = 0; i < 4; i++)
            if (this.shopPage == i)
            {
                Vector3 pos = this.panelItem[i].transform.localPosition;
                pos.x = this.originPosX;
                this.panelItem[i].transform.localPosition = pos;
            }
            else
            {
                Vector3 pos = this.panelItem[i].transform.localPosition;
                pos.x = 1000;
                this.panelItem[i].transform.localPosition = pos;
            }

        // Resets the draggable panel's scroll position.
        this.itemPanelDraggable.ResetPosition();
        // SetSelectItem with -1 sets itemIndex to -1, zeroes both prices and hides all three
        // purchase panels.
        switch (this.shopPage)
        {
            case 0:
            {
                this.SetSelectItem(this.itemHead, -1);
                this.equipPart = "Head";
                break;
            }
            case 1:
            {
                this.SetSelectItem(this.itemBody, -1);
                this.equipPart = "Body";
                break;
            }
            case 2:
            {
                this.SetSelectItem(this.itemShoes, -1);
                this.equipPart = "Shoes";
                break;
            }
            case 3:
            {
                this.SetSelectItem(this.itemAcc, -1);
                this.equipPart = "Acc";
                break;
            }
        }

        // Clearing the preview stats, resetting the texture and calling SetEquipment undoes any
        // TryEquipment preview. SetEquipment then switches the texture back to 0 if a body part is
        // equipped.
        this.inSpeed = 0;
        this.inSolve = 0;
        this.inServe = 0;
        this.inMoney = 0;
        this.tidaMat.mainTexture = this.tidaTex[1];
        this.SetPlayerStat();
        this.SetEquipment();
    }
    
    /// <summary>
    /// Highlights only the entry at index, so -1 or an index out of range highlights none.
    /// itemIndex is set before SetPrice and CheckHaveItem because both read it.
    /// </summary>
    public virtual void SetSelectItem(GameObject[] item, int index)
    {
        UISprite bgItem = null;
        for (int i = 0; i < item.Length; i++)
        {
            bgItem = (UISprite)item[i].transform.FindChild("BG").GetComponent(typeof(UISprite));
            if (i == index) bgItem.spriteName = "BTNAc"; else bgItem.spriteName = "BTN";
        }

        this.itemIndex = index;
        this.SetPrice();
        this.CheckHaveItem();
    }
    
    /// <summary>
    /// Fills in the prices, preview stats and detail text for the current selection. For example,
    /// shopPage 1 with itemIndex 2 gives itemNum 3 and the id "Body3".
    /// </summary>
    public virtual void SetPrice()
    {
        int itemNum = this.itemIndex + 1;
        string itemID = string.Empty;
        if (this.itemIndex >= 0)
        {
            if (this.shopSelected == "cloth")
            {
                switch (this.shopPage)
                {
                    case 0:
                    {
                        itemID = RuntimeServices.op_Addition("Hat", itemNum);
                        this.equipPart = "Head";
                        break;
                    }
                    case 1:
                    {
                        itemID = RuntimeServices.op_Addition("Body", itemNum);
                        this.equipPart = "Body";
                        break;
                    }
                    case 2:
                    {
                        itemID = RuntimeServices.op_Addition("Shoes", itemNum);
                        this.equipPart = "Shoes";
                        break;
                    }
                    case 3:
                    {
                        itemID = RuntimeServices.op_Addition("Acc", itemNum);
                        this.equipPart = "Acc";
                        break;
                    }
                }

                // Takes the first shop entry with that id. If none matches, the previous item's
                // prices are left in place.
                foreach (ShopItem shopItem in this.shopConfig.shopItems)
                {
                    if (shopItem.id == itemID)
                    {
                        this.selectedPriceMoney = shopItem.Price;
                        this.selectedPriceJewel = shopItem.JewelPrice;
                        break;
                    }
                }

                // The preview stats come from the item config, and SetPlayerStat then turns them
                // into difference marks.
                foreach (Item item3 in this.itemConfig.Items)
                {
                    if (item3.id == itemID)
                    {
                        this.inSpeed = item3.Speed;
                        this.inSolve = item3.Solve;
                        this.inServe = item3.Serve;
                        this.inMoney = item3.Money;
                        this.SetPlayerStat();
                        break;
                    }
                }
            }
            else if (this.shopSelected == "instore")
            {
                // Each in-store selection creates a new material for the detail image.
                Material mat = new Material(
                    Shader.Find("Unlit/Transparent Colored"));
                mat.mainTexture = this.instoreImage[this.itemIndex];
                this.instoreDetailImage.material = mat;
                Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this.shopConfig.shopAccessories[this.itemIndex].id, " : "), this.itemIndex));
                this.selectedPriceMoney = this.shopConfig.shopAccessories[this.itemIndex].Price;
                this.selectedPriceJewel = this.shopConfig.shopAccessories[this.itemIndex].JewelPrice;
                itemID = this.shopConfig.shopAccessories[this.itemIndex].id;
            }
            else if (this.shopSelected == "special")
            {
                Material mat2 = new Material(
                    Shader.Find("Unlit/Transparent Colored"));
                mat2.mainTexture = this.specialImage[this.itemIndex];
                this.specialDetailImage.material = mat2;
                this.selectedPriceMoney = this.shopConfig.specialItems[(itemNum - 1)].Price;
                this.selectedPriceJewel = this.shopConfig.specialItems[(itemNum - 1)].JewelPrice;
                itemID = this.shopConfig.specialItems[(itemNum - 1)].id;
            }

            // The detail text is looked up by item id. An id that stays empty gives the text for
            // an empty key.
            this.itemDetail.text = TextManager.GetText(itemID);
        }
        else
        {
            this.selectedPriceMoney = 0;
            this.selectedPriceJewel = 0;
            this.itemDetail.text = string.Empty;
        }

        this.selectMoney.text = this.selectedPriceMoney.ToString();
        this.selectJewel.text = this.selectedPriceJewel.ToString();
        // A price of 0 or below turns off the collider of that currency's buy button. An item
        // without a money price can then be bought only with jewels.
        if (this.selectedPriceMoney <= 0) this.buttonBuybyMoney.collider.enabled = false;
        else this.buttonBuybyMoney.collider.enabled = true;
        if (this.selectedPriceJewel <= 0) this.buttonBuybyJewel.collider.enabled = false;
        else this.buttonBuybyJewel.collider.enabled = true;
    }
    
    /// <summary>
    /// Charges the chosen currency, marks the selection as owned, reports the first-item
    /// achievement if possible, and saves. It does not check the balance itself; the buy buttons in
    /// ClickButton do that.
    /// </summary>
    public virtual void SetBuyItem()
    {
        int itemNum = this.itemIndex + 1;
        string itemID = string.Empty;
        switch (this.selectedCurrency)
        {
            case "money":
            {
                this.shopProfile.myMoney = this.shopProfile.myMoney - this.selectedPriceMoney;
                break;
            }
            case "jewel":
            {
                this.shopProfile.myJewel = this.shopProfile.myJewel - this.selectedPriceJewel;
                break;
            }
        }

        // Marks every equipment entry whose id matches. If no entry has that id, nothing is
        // marked; SetEquipItem is what adds missing entries.
        if (this.shopSelected == "cloth")
        {
            switch (this.shopPage)
            {
                case 0:
                {
                    itemID = RuntimeServices.op_Addition("Hat", itemNum);
                    this.equipPart = "Head";
                    break;
                }
                case 1:
                {
                    itemID = RuntimeServices.op_Addition("Body", itemNum);
                    this.equipPart = "Body";
                    break;
                }
                case 2:
                {
                    itemID = RuntimeServices.op_Addition("Shoes", itemNum);
                    this.equipPart = "Shoes";
                    break;
                }
                case 3:
                {
                    itemID = RuntimeServices.op_Addition("Acc", itemNum);
                    this.equipPart = "Acc";
                    break;
                }
            }

            foreach (Equipment equipment in this.shopProfile.equipments)
            {
                if (equipment.id == itemID)
                {
                    equipment.HasItem = 1;
                }
            }
        }
        else if (this.shopSelected == "instore")
        {
            this.shopProfile.storeAccessories[this.itemIndex].HasItem = 1;
            this.itemIndex = -1;
            this.SetInStoreShop();
        }
        else if (this.shopSelected == "special")
            this.shopProfile.specialItem[this.itemIndex].HasItem = 1;
        // The achievement is reported only when the network is reachable and the achievement is
        // not already unlocked, with the value 100.
        if (Application.internetReachability != NetworkReachability.NotReachable)
            if (!this.acheivement.isAchievementUnlock("th.co.dralano.bookstoredash.firstitem"))
                this.acheivement.ReportAchievement(
                    "th.co.dralano.bookstoredash.firstitem",
                    100);
        // Saving last writes both the balance change and the ownership change.
        this.dataManager.SaveData();
    }
    
    /// <summary>
    /// First tags every owned outfit part, then picks which purchase panel fits the current
    /// selection.
    /// </summary>
    public virtual void CheckHaveItem()
    {
        int itemNum = this.itemIndex + 1;
        string itemID = string.Empty;
        foreach (Equipment equipment2 in this.shopProfile.equipments)
        {
            // The number is taken from the id, so "Hat4" becomes "4" and then index 3. Tags are
            // only switched on here, never off.
            if (equipment2.HasItem == 1)
            {
                int index = 0;
                string equip = equipment2.id;
                if (equipment2.Type == "Head")
                {
                    equip = equip.Replace("Hat", string.Empty);
                    index = UnityBuiltins.parseInt(equip) - 1;
                    this.itemHead[index].transform.FindChild("BuyTag").gameObject.active = true;
                }

                if (equipment2.Type == "Body")
                {
                    equip = equip.Replace("Body", string.Empty);
                    index = UnityBuiltins.parseInt(equip) - 1;
                    this.itemBody[index].transform.FindChild("BuyTag").gameObject.active = true;
                }

                if (equipment2.Type == "Shoes")
                {
                    equip = equip.Replace("Shoes", string.Empty);
                    index = UnityBuiltins.parseInt(equip) - 1;
                    this.itemShoes[index].transform.FindChild("BuyTag").gameObject.active = true;
                }

                if (equipment2.Type == "Acc")
                {
                    equip = equip.Replace("Acc", string.Empty);
                    index = UnityBuiltins.parseInt(equip) - 1;
                    this.itemAcc[index].transform.FindChild("BuyTag").gameObject.active = true;
                }
            }
        }

        if (this.itemIndex >= 0)
        {
            if (this.shopSelected == "cloth")
            {
                switch (this.shopPage)
                {
                    case 0:
                    {
                        itemID = RuntimeServices.op_Addition("Hat", itemNum);
                        this.equipPart = "Head";
                        break;
                    }
                    case 1:
                    {
                        itemID = RuntimeServices.op_Addition("Body", itemNum);
                        this.equipPart = "Body";
                        break;
                    }
                    case 2:
                    {
                        itemID = RuntimeServices.op_Addition("Shoes", itemNum);
                        this.equipPart = "Shoes";
                        break;
                    }
                    case 3:
                    {
                        itemID = RuntimeServices.op_Addition("Acc", itemNum);
                        this.equipPart = "Acc";
                        break;
                    }
                }

                // An owned part shows the equip panel, and an unowned part shows the buy panel. An
                // id with no entry changes no panel here.
                foreach (Equipment equipment2 in this.shopProfile.equipments)
                {
                    if (equipment2.id == itemID)
                    {
                        if (equipment2.HasItem == 1)
                        {
                            Vector3 pos = this.panelEquipItem.localPosition;
                            pos.y = 0;
                            this.panelEquipItem.localPosition = pos;
                            pos = this.panelSelectedBuy.localPosition;
                            pos.y = 10000;
                            this.panelSelectedBuy.localPosition = pos;
                            pos = this.panelConfirmBuy.localPosition;
                            pos.y = 10000;
                            this.panelConfirmBuy.localPosition = pos;
                        }
                        else
                        {
                            Vector3 pos = this.panelSelectedBuy.localPosition;
                            pos.y = 0;
                            this.panelSelectedBuy.localPosition = pos;
                            pos = this.panelEquipItem.localPosition;
                            pos.y = 10000;
                            this.panelEquipItem.localPosition = pos;
                            pos = this.panelConfirmBuy.localPosition;
                            pos.y = 10000;
                            this.panelConfirmBuy.localPosition = pos;
                        }
                    }
                }

                // Updates the equip button sprite, or adds a missing equipment entry for this id.
                this.SetEquipItem(this.itemIndex, false);
            }
            else if (this.shopSelected == "instore")
            {
                // An owned store accessory hides all three panels, since accessories have no equip
                // step.
                if (this.shopProfile.storeAccessories[this.itemIndex].HasItem == 1)
                {
                    Vector3 pos = this.panelSelectedBuy.localPosition;
                    pos.y = 10000;
                    this.panelSelectedBuy.localPosition = pos;
                    pos = this.panelEquipItem.localPosition;
                    pos.y = 10000;
                    this.panelEquipItem.localPosition = pos;
                    pos = this.panelConfirmBuy.localPosition;
                    pos.y = 10000;
                    this.panelConfirmBuy.localPosition = pos;
                }
                else
                {
                    Vector3 pos = this.panelSelectedBuy.localPosition;
                    pos.y = 0;
                    this.panelSelectedBuy.localPosition = pos;
                    pos = this.panelEquipItem.localPosition;
                    pos.y = 10000;
                    this.panelEquipItem.localPosition = pos;
                    pos = this.panelConfirmBuy.localPosition;
                    pos.y = 10000;
                    this.panelConfirmBuy.localPosition = pos;
                }
            }
            else if (this.shopSelected == "special")
            {
                // The entry is matched by id, but its tag is set on itemSpecial[i], the button at
                // the profile list position.
                for (int i = 0; i < this.shopProfile.specialItem.Count; i++)
                    if (this.shopProfile.specialItem[i].id == RuntimeServices.op_Addition("Special", (this.itemIndex + 1)))
                        if (this.shopProfile.specialItem[i].HasItem == 1)
                        {
                            Vector3 pos = this.panelEquipItem.localPosition;
                            pos.y = 10000;
                            this.panelEquipItem.localPosition = pos;
                            pos = this.panelSelectedBuy.localPosition;
                            pos.y = 10000;
                            this.panelSelectedBuy.localPosition = pos;
                            pos = this.panelConfirmBuy.localPosition;
                            pos.y = 10000;
                            this.panelConfirmBuy.localPosition = pos;
                            this.itemSpecial[i].transform.FindChild(
                                "BuyTag")
                            .gameObject
                            .active = true;
                        }
                        else
                        {
                            Vector3 pos = this.panelSelectedBuy.localPosition;
                            pos.y = 0;
                            this.panelSelectedBuy.localPosition = pos;
                            pos = this.panelEquipItem.localPosition;
                            pos.y = 10000;
                            this.panelEquipItem.localPosition = pos;
                            pos = this.panelConfirmBuy.localPosition;
                            pos.y = 10000;
                            this.panelConfirmBuy.localPosition = pos;
                        }
            }
        }
        else
        {
            Vector3 pos = this.panelEquipItem.localPosition;
            pos.y = 10000;
            this.panelEquipItem.localPosition = pos;
            pos = this.panelSelectedBuy.localPosition;
            pos.y = 10000;
            this.panelSelectedBuy.localPosition = pos;
            pos = this.panelConfirmBuy.localPosition;
            pos.y = 10000;
            this.panelConfirmBuy.localPosition = pos;
        }
    }
    
    /// <summary>
    /// Shows the tag for each owned special item by position, so itemSpecial must be at least as
    /// long as the profile list.
    /// </summary>
    public virtual void SetHaveSpecial()
    {
        for (int i = 0; i < this.shopProfile.specialItem.Count; i++)
            if (this.shopProfile.specialItem[i].HasItem == 1)
                this.itemSpecial[i].transform.FindChild(
                    "BuyTag").gameObject.active = true;
    }
    
    /// <summary>
    /// Finds the equipment entry for shopPage and index. With equipped true it toggles that part:
    /// wearing it takes off the other parts of the same type first. Without an entry it adds one
    /// and saves.
    /// </summary>
    public virtual void SetEquipItem(int index, bool equipped)
    {
        // The equip button must be a child named "Sprite (Equip)" under panelEquipItem.
        UISprite equipButton =
            (UISprite)this.panelEquipItem.FindChild(
                "Sprite (Equip)").GetComponent(typeof(UISprite));
        Equipment currentEquipment = null;
        string itemID = string.Empty;
        switch (this.shopPage)
        {
            case 0:
            {
                itemID = RuntimeServices.op_Addition("Hat", (index + 1));
                this.equipPart = "Head";
                break;
            }
            case 1:
            {
                itemID = RuntimeServices.op_Addition("Body", (index + 1));
                this.equipPart = "Body";
                break;
            }
            case 2:
            {
                itemID = RuntimeServices.op_Addition("Shoes", (index + 1));
                this.equipPart = "Shoes";
                break;
            }
            case 3:
            {
                itemID = RuntimeServices.op_Addition("Acc", (index + 1));
                this.equipPart = "Acc";
                break;
            }
        }

        foreach (Equipment equipment in this.shopProfile.equipments)
        {
            if (equipment.id == itemID)
            {
                currentEquipment = equipment;
                break;
            }
        }

        // Wearing a part sets its Status to 1 and every other part of the page's type to 0, which
        // keeps one worn part per slot. Status and stats are saved right after.
        if (equipped)
        {
            if (currentEquipment.Status == 1)
            {
                currentEquipment.Status = 0;
                this.SetEquipStat(false);
            }
            else
            {
                foreach (Equipment e in this.shopProfile.equipments)
                {
                    if (this.shopPage == 0)
                        if (e.Type == "Head")
                            if (e.id != itemID)
                            {
                                e.Status = 0;
                            }

                    if (this.shopPage == 1)
                        if (e.Type == "Body")
                            if (e.id != itemID)
                            {
                                e.Status = 0;
                            }

                    if (this.shopPage == 2)
                        if (e.Type == "Shoes")
                            if (e.id != itemID)
                            {
                                e.Status = 0;
                            }

                    if (this.shopPage == 3)
                        if (e.Type == "Acc")
                            if (e.id != itemID)
                            {
                                e.Status = 0;
                            }
                }

                currentEquipment.Status = 1;
                this.SetEquipStat(true);
            }

            this.dataManager.SaveData();
        }

        // Shows "Equipped" or "Equip" on the button according to the part's Status.
        if (!RuntimeServices.EqualityOperator(currentEquipment, null))
        {
            if (currentEquipment.id == itemID)
                if (currentEquipment.Status == 1)
                    equipButton.spriteName = "Equipped";
                else equipButton.spriteName = "Equip";
        }
        else
        {
            // New entries get the id and the current equipPart as their type. This is how parts
            // never seen before get an entry in the list.
            this.shopProfile.equipments.Add(new Equipment(itemID, this.equipPart));
            this.dataManager.SaveData();
        }
    }
    
    /// <summary>
    /// Sets each store tag on or off from ownership, then selects itemIndex in the store list, so
    /// an index of -1 clears the highlight.
    /// </summary>
    public virtual void SetInStoreShop()
    {
        for (int i = 0; i < this.shopProfile.storeAccessories.Count; i++)
            if (this.shopProfile.storeAccessories[i].HasItem == 1)
                this.itemInStore[i].transform.FindChild("BuyTag").gameObject.active = true;
            else this.itemInStore[i].transform.FindChild("BuyTag").gameObject.active = false;
        this.SetSelectItem(this.itemInStore, this.itemIndex);
    }
    
    /// <summary>
    /// With 0, the curtains close: they tween to x = ±1.3 at z = -10 over one second, then the
    /// sound and loading image follow at half-second steps. With any other value they open to ±5,
    /// and Escape is allowed again after 1.5 seconds.
    /// </summary>
    public virtual System.Collections.IEnumerator MoveCurtain(int slideIn)
    {
        if (slideIn == 0)
        {
            this.canBack = false;
            this.screenFilter.SetActiveRecursively(true);
            TweenPosition.Begin(this.leftCurtain, 1, new Vector3(1.3f, 0, -10));
            TweenPosition.Begin(this.rightCurtain, 1, new Vector3(-1.3f, 0, -10));
            yield return new WaitForSeconds(1f);
            SoundManager.PlaySound(this.sfx, this.loadingSound, false);
            yield return new WaitForSeconds(0.5f); 
            this.loadingImg.SetActiveRecursively(true);
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            this.canBack = false;
            TweenPosition.Begin(this.leftCurtain, 1, new Vector3(5, 0, 0));
            TweenPosition.Begin(this.rightCurtain, 1, new Vector3(-5, 0, 0));
            yield return new WaitForSeconds(1.5f);
            this.screenFilter.SetActiveRecursively(false);
            this.canBack = true;
        }
    }
        
    /// <summary>
    /// Destroys all four slot instances, then makes one from each worn part. For example, "Shoes2"
    /// gives shoes[1], and a worn body part also switches the material texture to 0.
    /// </summary>
    public virtual void SetEquipment()
    {
        for (int i = 0; i < 4; i++)
            if (this._equip[i] != null) UnityEngine.Object.Destroy(this._equip[i]);
        for (int i = 0; i < this.shopProfile.equipments.Count; i++)
        {
            if (this.shopProfile.equipments[i].Type == "Head")
                if (this.shopProfile.equipments[i].Status == 1)
                {
                    string index = this.shopProfile.equipments[i].id;
                    index = index.Replace("Hat", string.Empty);
                    int number = UnityBuiltins.parseInt(index);
                    this._equip[0] = (GameObject)(
                        UnityEngine.Object.Instantiate(heads[number - 1]));
                }

            if (this.shopProfile.equipments[i].Type == "Body")
                if (this.shopProfile.equipments[i].Status == 1)
                {
                    string index = this.shopProfile.equipments[i].id;
                    index = index.Replace("Body", string.Empty);
                    int number = UnityBuiltins.parseInt(index);
                    this._equip[1] = (GameObject)(
                        UnityEngine.Object.Instantiate(bodies[number - 1]));
                    this.tidaMat.mainTexture = this.tidaTex[0];
                }

            if (this.shopProfile.equipments[i].Type == "Shoes")
                if (this.shopProfile.equipments[i].Status == 1)
                {
                    string index = this.shopProfile.equipments[i].id;
                    index = index.Replace("Shoes", string.Empty);
                    int number = UnityBuiltins.parseInt(index);
                    this._equip[2] = (GameObject)(
                        UnityEngine.Object.Instantiate(shoes[number - 1]));
                }

            if (this.shopProfile.equipments[i].Type == "Acc")
                if (this.shopProfile.equipments[i].Status == 1)
                {
                    string index = this.shopProfile.equipments[i].id;
                    index = index.Replace("Acc", string.Empty);
                    int number = UnityBuiltins.parseInt(index);
                    this._equip[3] = (GameObject)(
                        UnityEngine.Object.Instantiate(accs[number - 1]));
                }
        }
    }
    
    /// <summary>
    /// Puts a part on the model for preview without changing any saved Status. SetItemPanel later
    /// rebuilds the model from saved status. An unknown type does nothing.
    /// </summary>
    public virtual void TryEquipment(string type, int index)
    {
        switch (type)
        {
            case "head":
            {
                if (this._equip[0] != null) UnityEngine.Object.Destroy(this._equip[0]);
                this.equipPart = "Head";
                this._equip[0] = (GameObject)(
                    UnityEngine.Object.Instantiate(heads[index]));
                break;
            }
            case "body":
            {
                if (this._equip[1] != null) UnityEngine.Object.Destroy(this._equip[1]);
                this.equipPart = "Body";
                this._equip[1] = (GameObject)(
                    UnityEngine.Object.Instantiate(bodies[index]));
                this.tidaMat.mainTexture = this.tidaTex[0];
                break;
            }
            case "shoes":
            {
                if (this._equip[2] != null) UnityEngine.Object.Destroy(this._equip[2]);
                this.equipPart = "Shoes";
                this._equip[2] = (GameObject)(
                    UnityEngine.Object.Instantiate(shoes[index]));
                break;
            }
            case "acc":
            {
                if (this._equip[3] != null) UnityEngine.Object.Destroy(this._equip[3]);
                this.equipPart = "Acc";
                this._equip[3] = (GameObject)(
                    UnityEngine.Object.Instantiate(accs[index]));
                break;
            }
        }
    }
    
    /// <summary>
    /// Rebuilds the stored stats from 1 plus every worn item. For example, a worn hat with Speed 2
    /// and a body with Speed 1 give Speed 4. Wearing clears the preview; taking off loads the
    /// item's stats as the preview so the difference still shows.
    /// </summary>
    public virtual void SetEquipStat(bool equipped)
    {
        int itemNum = this.itemIndex + 1;
        string itemID = string.Empty;
        switch (this.shopPage)
        {
            case 0:
            {
                itemID = RuntimeServices.op_Addition("Hat", itemNum);
                this.equipPart = "Head";
                break;
            }
            case 1:
            {
                itemID = RuntimeServices.op_Addition("Body", itemNum);
                this.equipPart = "Body";
                break;
            }
            case 2:
            {
                itemID = RuntimeServices.op_Addition("Shoes", itemNum);
                this.equipPart = "Shoes";
                break;
            }
            case 3:
            {
                itemID = RuntimeServices.op_Addition("Acc", itemNum);
                this.equipPart = "Acc";
                break;
            }
        }

        this.playerProfile.profile[0].Speed = 1;
        this.playerProfile.profile[0].Solve = 1;
        this.playerProfile.profile[0].Serve = 1;
        this.playerProfile.profile[0].Money = 1;
        foreach (Equipment equip in this.shopProfile.equipments)
        {
            if (equip.Status == 1)
            {
                foreach (Item item in this.itemConfig.Items)
                {
                    if (equip.id == item.id)
                    {
                        this.playerProfile.profile[0].Speed = this.playerProfile.profile[0].Speed + item.Speed;
                        this.playerProfile.profile[0].Solve = this.playerProfile.profile[0].Solve + item.Solve;
                        this.playerProfile.profile[0].Serve = this.playerProfile.profile[0].Serve + item.Serve;
                        this.playerProfile.profile[0].Money = this.playerProfile.profile[0].Money + item.Money;
                        break;
                    }
                }
            }
        }

        // After wearing a part there is nothing left to compare, so the preview is cleared and
        // plain totals are shown.
        if (equipped)
        {
            this.inSpeed = 0;
            this.inSolve = 0;
            this.inServe = 0;
            this.inMoney = 0;
        }
        else
        {
            foreach (Item item2 in this.itemConfig.Items)
            {
                if (item2.id == itemID)
                {
                    this.inSpeed = item2.Speed;
                    this.inSolve = item2.Solve;
                    this.inServe = item2.Serve;
                    this.inMoney = item2.Money;
                    break;
                }
            }
        }

        this.SetPlayerStat();
    }
    
    /// <summary>
    /// Builds the four stat strings. Each shows the stored stat plus the level bonus, and marks how
    /// the preview compares with the current gear as "(+n)" or "(-n)".
    /// </summary>
    public virtual void SetPlayerStat()
    {
        string speed = null;
        string solve = null;
        string serve = null;
        string money = null;
        // Subtracting the base of 1 leaves the total that worn items add, as SetEquipStat computed
        // it.
        int playerSpeed = this.playerProfile.profile[0].Speed - 1;
        int playerSolve = this.playerProfile.profile[0].Solve - 1;
        int playerServe = this.playerProfile.profile[0].Serve - 1;
        int playerMoney = this.playerProfile.profile[0].Money - 1;
        int tempSpeed = 0;
        int tempSolve = 0;
        int tempServe = 0;
        int tempMoney = 0;
        // Adds up the worn items in every slot except equipPart, so the previewed item stands in
        // for the slot it would fill.
        foreach (Equipment equip in this.shopProfile.equipments)
        {
            if (equip.Status == 1)
                if (equip.Type != this.equipPart)
                {
                    foreach (Item item in this.itemConfig.Items)
                    {
                        if (equip.id == item.id)
                        {
                            tempSpeed = tempSpeed + item.Speed;
                            tempSolve = tempSolve + item.Solve;
                            tempServe = tempServe + item.Serve;
                            tempMoney = tempMoney + item.Money;
                            break;
                        }
                    }
                }
        }

        if (this.inSpeed == 0 && this.inSolve == 0 && this.inServe == 0 && this.inMoney == 0)
        {
            speed = RuntimeServices.op_Addition((this.playerProfile.profile[0].Speed + this.playerProfile.profile[0].LevelSpeed), string.Empty);
            solve = RuntimeServices.op_Addition((this.playerProfile.profile[0].Solve + this.playerProfile.profile[0].LevelSolve), string.Empty);
            serve = RuntimeServices.op_Addition((this.playerProfile.profile[0].Serve + this.playerProfile.profile[0].LevelServe), string.Empty);
            money = RuntimeServices.op_Addition((this.playerProfile.profile[0].Money + this.playerProfile.profile[0].LevelMoney), string.Empty);
        }
        else
        {
            // Example: stored Speed 4, LevelSpeed 2, other slots adding 1, preview adding 3. Then
            // playerSpeed is 3, and 1 + 3 = 4 exceeds it by 1, giving "6(+1)".
            if (playerSpeed > tempSpeed + this.inSpeed)
                speed = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition((this.playerProfile.profile[0].Speed + this.playerProfile.profile[0].LevelSpeed), "(-"), (playerSpeed - (tempSpeed + this.inSpeed))), ")"), string.Empty);
            else if (playerSpeed < tempSpeed + this.inSpeed)
                speed = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition((this.playerProfile.profile[0].Speed + this.playerProfile.profile[0].LevelSpeed), "(+"), (tempSpeed + this.inSpeed - playerSpeed)), ")"), string.Empty);
            else speed = RuntimeServices.op_Addition((this.playerProfile.profile[0].Speed + this.playerProfile.profile[0].LevelSpeed), string.Empty);
            // Solve, Serve and Money follow the same comparison as Speed.
            if (playerSolve > tempSolve + this.inSolve)
                solve = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition((this.playerProfile.profile[0].Solve + this.playerProfile.profile[0].LevelSolve), "(-"), (playerSolve - (tempSolve + this.inSolve))), ")"), string.Empty);
            else if (playerSolve < tempSolve + this.inSolve)
                solve = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition((this.playerProfile.profile[0].Solve + this.playerProfile.profile[0].LevelSolve), "(+"), (tempSolve + this.inSolve - playerSolve)), ")"), string.Empty);
            else solve = RuntimeServices.op_Addition((this.playerProfile.profile[0].Solve + this.playerProfile.profile[0].LevelSolve), string.Empty);
            if (playerServe > tempServe + this.inServe)
                serve = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition((this.playerProfile.profile[0].Serve + this.playerProfile.profile[0].LevelServe), "(-"), (playerServe - (tempServe + this.inServe))), ")"), string.Empty);
            else if (playerServe < tempServe + this.inServe)
                serve = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition((this.playerProfile.profile[0].Serve + this.playerProfile.profile[0].LevelServe), "(+"), (tempServe + this.inServe - playerServe)), ")"), string.Empty);
            else serve = RuntimeServices.op_Addition((this.playerProfile.profile[0].Serve + this.playerProfile.profile[0].LevelServe), string.Empty);
            if (playerMoney > tempMoney + this.inMoney)
                money = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition((this.playerProfile.profile[0].Money + this.playerProfile.profile[0].LevelMoney), "(-"), (playerMoney - (tempMoney + this.inMoney))), ")"), string.Empty);
            else if (playerMoney < tempMoney + this.inMoney)
                money = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition((this.playerProfile.profile[0].Money + this.playerProfile.profile[0].LevelMoney), "(+"), (tempMoney + this.inMoney - playerMoney)), ")"), string.Empty);
            else money = RuntimeServices.op_Addition((this.playerProfile.profile[0].Money + this.playerProfile.profile[0].LevelMoney), string.Empty);
        }

        // Update copies these strings into the labels on the next frame.
        this.statSpeed = speed;
        this.statSolve = solve;
        this.statServe = serve;
        this.statMoney = money;
    }
        
    /// <summary>
    /// PurchaseManager calls this with the current point balance.
    /// </summary>
    public virtual void callbackGetPoint(int pts) => this.creditPoint = pts;
        
    /// <summary>
    /// On resume the balance is set to 0 and requested again, so the old value is not shown while
    /// waiting.
    /// </summary>
    public virtual void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            this.creditPoint = 0;
            PurchaseManager.GetPoint(this.callbackGetPoint);
        }
    }
    
    /// <summary>
    /// Checks the local balance. If it is enough, the points are spent, the jewels added and saved,
    /// and the dialog is flagged. For example, a balance of 5 with Product03 (4, 8) leaves 1 point
    /// and adds 8 jewels. If not, the offer is shown.
    /// </summary>
    public virtual void SpendCredit(int pts, int jewel)
    {
        if (this.creditPoint >= pts)
        {
            PurchaseManager.SpendPoint(pts);
            this.shopProfile.myJewel = (this.shopProfile.myJewel + jewel);
            this.dataManager.SaveData();
            this.creditPoint -= pts;
            this.isShowDialog = true;
        }
        else PurchaseManager.ShowOffer();
    }
    
    /// <summary>
    /// Below level 10, the panel shows the level, experience and the next level's ability; at 10 or
    /// above it switches to the max-level view.
    /// </summary>
    public virtual void SetLevelPanel()
    {
        this.tidaLevel.text = RuntimeServices.op_Addition("Level ", this.dataManager.player.profile[0].Level);
        if (this.dataManager.player.profile[0].Level < 10)
        {
            // The level number is used as the index into levels, so levelConfig must have an entry
            // at the current level.
            CharacterLevel level = this.dataManager.levelConfig.levels[this.dataManager.player.profile[0].Level];
            this.levelLabel.text = RuntimeServices.op_Addition("Lv.", this.dataManager.player.profile[0].Level);
            this.expLabel.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(this.shopProfile.myHappy, " / "), PlayerPrefs.GetInt("LevelEXP"));
            UIPanel expClipPanel = (UIPanel)this.expPanel.GetComponent(typeof(UIPanel));
            // The bar clip is moved by (myHappy / LevelEXP) × width − width. For example, 30/120
            // with a width of 200 gives 0.25 × 200 − 200 = −150. The division is in floats, so a
            // LevelEXP of 0 gives an infinite or NaN offset, not an exception.
            float clipX =
                (((this.shopProfile.myHappy * 1.0f) /
                  (PlayerPrefs.GetInt("LevelEXP") * 1.0f))
                 * expClipPanel.clipRange.z)
                - expClipPanel.clipRange.z;
            Vector4 clipRange = expClipPanel.clipRange;
            clipRange.x = clipX;
            expClipPanel.clipRange = clipRange;
            UISprite ability = (UISprite)this.abilitySprite.GetComponent(typeof(UISprite));
            // The ability sprite name is "lv_" + lowercased ability + "_icon", resized to
            // pixel-perfect.
            ability.spriteName = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition("lv_", level.ability.ToLower()),
                "_icon");
            ability.MakePixelPerfect();
            ((UILabel)this.additionLabel.GetComponent(typeof(UILabel)))
                .text = RuntimeServices.op_Addition(string.Empty,
                level.addition);
        }
        else
        {
            // At the top level, the labels are cleared, the max marker is shown, and every
            // experience element is hidden.
            this.levelLabel.text = string.Empty;
            this.expLabel.text = string.Empty;
            this.levelMaxLabel.SetActiveRecursively(true);
            this.expPanel.SetActiveRecursively(false);
            this.abilitySprite.SetActiveRecursively(false);
            this.additionLabel.SetActiveRecursively(false);
            this.nextLevel.SetActiveRecursively(false);
            for (int index = 0; index < this.expUI.Length; index++)
            {
                this.expUI[index].active = false;
            }
        }
    }
}
