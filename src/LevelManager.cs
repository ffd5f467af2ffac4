/*
 * Builds a crate-stacking level from an XML resource and keeps adding to it as the player climbs.
 * Start reads level-wide settings from the root "level" attributes into properties and the shared
 * InGameData singleton. It then loads layer 0, places the player, spawns director triggers and
 * subscribes to victory, defeat and undo events. Update loads the next "layer_N" node whenever the
 * highest crate loaded so far is close above the player, and raises CrateTickEvent every unpaused
 * frame. Undo snapshots are pushed onto one stack by recordCratesPos or DoRecord and popped by
 * OnGameUndo or DoUndo.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;

/// <summary>
/// Registered with UndoManager while enabled, through OnEnable and OnDisable.
/// </summary>
public class LevelManager : MonoBehaviour,UndoInterface
{
    public GameObject player;
    /// <summary>
    /// Crate prefabs picked by CreateCrateWithPrefab when a name from the XML matches the field
    /// name exactly.
    /// </summary>
    public GameObject C0;
    public GameObject C1;
    public GameObject C2;
    public GameObject C3;
    public GameObject C4;
    public GameObject C5;
    public GameObject C6;
    public GameObject C7;
    public GameObject C8;
    /// <summary>
    /// Instantiating CE or CEE also records the clone as the ending crate.
    /// </summary>
    public GameObject CE;
    public GameObject CEE;
    public Camera mainCamera;
    public Light DirectionLight;
    public SpriteText FPSText;
    
        
    /// <summary>
    /// Raised with code 1 by recordCratesPos and code 2 by OnGameUndo, with y passed as 0 both
    /// times; a handler must be subscribed first, since Invoke on a null event throws.
    /// </summary>
    [field: HideInInspector]
    public event EventHandler CrateFall;
    public delegate void EventHandler(int commond, float y);

    /// <summary>
    /// Raised once per Update while the game is not paused.
    /// </summary>
    [field: HideInInspector]
    public event CrateTickHandler CrateTickEvent;
    public delegate void CrateTickHandler();
    
    /// <summary>
    /// Replaced in Start by the level's fall_time attribute.
    /// </summary>
    [HideInInspector]
    public float crateFallTime = 5.0f;
    
    /// <summary>
    /// Uses the y of this component's own transform, not a value from the level file.
    /// </summary>
    public float DeathZoneHeight
    {
        get { 
            return transform.position.y;
        }
    }
    
    /// <summary>
    /// Filled in Start from limit_time, with 120 passed as the fallback.
    /// </summary>
    public int LevelLimitTime
    {
        get;
        set;
    }
     
    public int LevelLimitPower
    {
        get;
        set;
    }
    
    /// <summary>
    /// Starts at 1 because Start loads layer 0 directly. Update increments it after every load
    /// attempt, including attempts that find no nodes.
    /// </summary>
    private int m_curLayer = 1;  //当前即将要创建的小层
    
    /// <summary>
    /// Set from the playerborn y in Start; stays 0 when the file has no playerborn node.
    /// </summary>
    public int PlayerBronHeight
    {
        get;
        set;
    }

    /// <summary>
    /// One undo snapshot. recordCratesPos fills only the two fall fields, while DoRecord fills
    /// every field.
    /// </summary>
    private struct UndoData
    {
        public float fallHeight;
        public float fallTime;
        public int power;
        public int overPower;
        public int bonusScore; //分数仅供进度条计算用
        public int bonusCount;
        public int heightScore;
        public int playerHeight;
        public int score;
    };
    
    /// <summary>
    /// Divides the player's y by max_height as a float, e.g. y 10 with max_height 20 gives 0.5. A
    /// max_height of 0 gives infinity or NaN rather than an exception.
    /// </summary>
    public float GetPlayerHeightProcess()
    {
        return player.transform.position.y / m_MaxHeight;
    }
    
    /// <summary>
    /// True only when the ending crate is named exactly "CE(Clone)", which a CEE clone does not
    /// match. Throws while no ending crate has been created.
    /// </summary>
    public bool IsCELevelEnding()
    {
        return m_EndingCrate.name == "CE(Clone)";
    }
    
    /// <summary>
    /// Kept after Start because Update keeps reading later layers from it.
    /// </summary>
    private XmlDocument m_doc;
    /// <summary>
    /// Within this class these two values are only copied into and out of undo snapshots.
    /// </summary>
    private float m_fallTime;
    private float m_deleteCratePosY;

    /// <summary>
    /// Single LIFO stack shared by both record paths and both undo paths, so each pop by any of
    /// them consumes one snapshot.
    /// </summary>
    private System.Collections.Stack m_undoStack = new System.Collections.Stack();
    
    private int m_MaxHeight = 0;
    /// <summary>
    /// Highest crate y seen across all layers loaded so far; Update compares it with the player's
    /// height.
    /// </summary>
    private int m_curlayerMax = 0;
    
    ScoreController playerScoreController;
    private PlayerController mPlayerController;

    /// <summary>
    /// Caches the first PlayerController found on the player. Awake adds one, so the lookup
    /// succeeds after Awake.
    /// </summary>
    public PlayerController PlayerCrl
    {
        get
        {
            if (mPlayerController == null)
            {
                mPlayerController = player.GetComponent<PlayerController>();
            }

            return mPlayerController;
        }

    }

    /// <summary>
    /// Holds the most recent CE or CEE clone; a later one replaces it.
    /// </summary>
    GameObject m_EndingCrate = null;
    public GameObject GetEndingCrate()
    {
        return m_EndingCrate;
    }
    
    /// <summary>
    /// Found lazily by scanning the scene and cleared in OnDisable, so the next call scans again.
    /// Returns null after logging when no LevelManager is active.
    /// </summary>
    private static LevelManager instance;
    public static LevelManager GetInstance()
    {
        if (!instance)
        {
            instance = (LevelManager)FindObjectOfType(typeof(LevelManager));
            if (!instance)
            {
                Debug.Log("There needs to be one active LevelManager script on a GameObject in your scene.");
            }
        }
        return instance;
    }

    void OnEnable()
    {
        // Registers only if UndoManager exists at this moment.
        if (UndoManager.instance)
        {
            UndoManager.instance.AddObj(this);
        }
    }

    void OnDisable()
    {
        if (UndoManager.instance)
        {
            UndoManager.instance.RemoveObj(this);
        }
        instance = null;
    }
    
    void Awake()
    {
        // Falls back to a scene object named Robot5. The player must carry a ScoreController,
        // which the undo methods use.
        if (player == null)
        {
            player = GameObject.Find("Robot5");
        }
        playerScoreController = player.GetComponent<ScoreController>();
        PlayerController pc = player.AddComponent<PlayerController>();
        pc.BindCamera(mainCamera);  //为相机跟随回去相机
        
        if (UserData.g_LevelSections == null)
        {
            UserData.LoadSections();   //断点续关卡
        }
    }

	// Use this for initialization
	void Start () 
    {
        // Hides the frame-rate text for the level.
        FPSText.gameObject.active = false;
        UserData.OnStartLevelScene();
        
        // Mask 1 renders only layer 0, which is why ordinary crates are moved to layer 0 when
        // created.
        mainCamera.cullingMask = 1;
            
        m_doc = new XmlDocument();
        
        // Resources.Load returns null for a missing level file, and reading text from it then
        // throws.
        TextAsset textAsset = (TextAsset)Resources.Load("LevelFile/" + UserData.getCurLevelFile());

        m_doc.LoadXml(textAsset.text);
        // Selects the root element; every level-wide setting below is read from its first match.
        XmlNodeList levels = m_doc.SelectNodes("level");

        // Each read passes a fallback value to use alongside the attribute.
        LevelLimitTime = Util.getXmlIntNode(levels[0].Attributes["limit_time"], 120);//120S
        LevelLimitPower = Util.getXmlIntNode(levels[0].Attributes["limit_power"], 20);
        
        m_MaxHeight = Util.getXmlIntNode(levels[0].Attributes["max_height"], 20);
        InGameData.instance.bonusMax = Util.getXmlIntNode(levels[0].Attributes["max_bonus"], 3);
        
        InGameData.instance.scoreLimitFirst = Util.getXmlIntNode(levels[0].Attributes["limit_scoreA"], 50);
        InGameData.instance.scoreLimitSecond = Util.getXmlIntNode(levels[0].Attributes["limit_scoreB"], 200);
        InGameData.instance.gameOverTime = Util.getXmlFloatNode(levels[0].Attributes["gameover_time"], 0.0f);

        crateFallTime = Util.getXmlFloatNode(levels[0].Attributes["fall_time"], 5);

        DirectionLight.color = Util.getXmlColorNode(levels[0].Attributes["dir_light_color"], new Color(0.5f, 0.5f, 0.5f));
        RenderSettings.ambientLight = Util.getXmlColorNode(levels[0].Attributes["ambient_light_color"], new Color(0.5f, 0.5f, 0.5f));

        if (mainCamera)
        {
            // Loads the music clip from BGMusic, "default" when bg_music is absent.
            // DontRequireReceiver keeps SendMessage silent if no camera component handles it.
            AudioClip bgClip = (AudioClip)Resources.Load("BGMusic/" + Util.getXmlStringNode(levels[0].Attributes["bg_music"], "default"));
            mainCamera.SendMessage("SetBackGroundSound", bgClip, SendMessageOptions.DontRequireReceiver);
        }
  
        // play_mode is cast to EPlayMode and tested as bit flags. init_power is read only when the
        // PowerCountDown bit is set.
        int playMode = Util.getXmlIntNode(levels[0].Attributes["play_mode"], 0);
        InGameData.instance.playMode = (EPlayMode)playMode;

        if ((InGameData.instance.playMode & EPlayMode.PowerCountDown) != 0)
        {
            InGameData.instance.overPower = Util.getXmlIntNode(levels[0].Attributes["init_power"], 10);
        }

        // Layer 0 is loaded up front; Update continues from layer 1.
        addLayerFromXml(0);    //把0层提前加载出来
            

        //从这里开始的数据用作镜头动画表现
        bool signal = true;
        // The camera intro is flagged on only when camera_born is present.
        XmlNode xml_node1 = levels[0].Attributes["camera_born"];
        if(xml_node1 == null)
            signal = false;
        else
            signal = true;
        
        Vector3 camera_bron = Util.getXmlVector3Node(xml_node1, Vector3.zero);
        Vector3 camera_forward = Util.getXmlVector3Node(levels[0].Attributes["camera_forward"], Vector3.zero);
        float camera_showTime = Util.getXmlFloatNode(levels[0].Attributes["camera_showtime"], 0);
        float camera_delayTime = Util.getXmlFloatNode(levels[0].Attributes["camera_dealytime"], 0);

        // When camera_forward is absent, the zero vector is passed here.
        Quaternion forward = Quaternion.LookRotation(camera_forward);


        //根据xml重置角色出生点
        XmlNodeList playBorns = m_doc.SelectNodes("level/playerborn");
        // Without a playerborn node the player keeps its scene position and the camera intro is
        // never started.
        if (playBorns.Count > 0)
        {
            int x = Util.getXmlIntNode(playBorns[0].Attributes["x"], 0);
            int y = Util.getXmlIntNode(playBorns[0].Attributes["y"], 0);
            int z = Util.getXmlIntNode(playBorns[0].Attributes["z"], 0);
            player.transform.position = new Vector3(x, y, z);
            player.transform.forward = Vector3.back;
            PlayerBronHeight = y;
            
            SmoothFollow camera = mainCamera.GetComponent<SmoothFollow>();
            // Requires a SmoothFollow component on the main camera.
            camera.OnPlayerBroned(signal, camera_bron, forward, camera_showTime, camera_delayTime);  //镜头动画开始
        }
        
        CreateTriggers(m_doc);
        
        // These handlers are called by EventManager for the rest of the level.
        EventManager.instance.OnPlayerVictory += this.OnPlayVictory;
        EventManager.instance.OnPlayerDefeat += this.OnPlayDefeat;
        EventManager.instance.OnGameUndo += this.OnGameUndo;

        // Recorded last, after all level setup above.
        InGameData.instance.startTime = Time.time;   //游戏开始时先记录当前游戏时间
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Pausing stops both layer loading and crate ticks.
        if (InGameData.instance.paused) {
            return;
        }
        
        //add layer
        if (m_curlayerMax - player.transform.position.y <= 4)
        {
            // Loads at most one layer per frame once the top crate is 4 or fewer units above the
            // player; e.g. top crate y 12 and player y 8.5 give 3.5, so the next layer loads.
            // After the file runs out of layers, this check passes every frame and each call finds
            // nothing.
            addLayerFromXml(m_curLayer);
            m_curLayer ++;
        }

        if (CrateTickEvent != null)
        {
            CrateTickEvent();
        }
    }

    void addLayerFromXml(int layerID)
    {
        // Matches every pos child of every layer_N element under the root.
        XmlNodeList layers = m_doc.SelectNodes("level/layer_" + layerID + "/pos");
        if (layers.Count == 0)
        {
            return;
        }
        for (int i = 0; i < layers.Count; i++)
        {
            int x = Util.getXmlIntNode(layers[i].Attributes["x"], 0);
            int y = Util.getXmlIntNode(layers[i].Attributes["y"], 0);
            int z = Util.getXmlIntNode(layers[i].Attributes["z"], 0);
            // Raises the running maximum that Update uses to decide when to load more.
            if (y > m_curlayerMax)
            {
                m_curlayerMax = y;
            }

            Transform box_transform = null;
			
            CrateAnimation createAnim = null;

        
            // A sleeping crate is created as C8, and the real prefab name, C1 by default, is
            // stored on its CrateMaskController. The C8 prefab must carry that component and a
            // CrateAnimation.
            if (Util.getXmlBoolNode(layers[i].Attributes["sleep"], false))
            {
                box_transform = CreateCrateWithPrefab("C8", new Vector3(x, y, z)).transform;
                CrateMaskController cmc = box_transform.gameObject.GetComponent<CrateMaskController>();
                cmc.realCrate = Util.getXmlStringNode(layers[i].Attributes["prefab"], "C1");
                createAnim = box_transform.gameObject.GetComponent<CrateAnimation>();

            }
            else
            {
                string name = Util.getXmlStringNode(layers[i].Attributes["prefab"], "C1");
                box_transform = CreateCrateWithPrefab(name, new Vector3(x, y, z)).transform;
                // Moves awake crates to layer 0 so the camera mask set in Start renders them;
                // sleeping crates keep their prefab's layer.
                box_transform.gameObject.layer = 0;
                createAnim = box_transform.gameObject.GetComponent<CrateAnimation>();
                //create crate with different prefabs and need to specialize the displaying
                if(name == "C5")
                {
                    CrateBoltController bolt_controller = box_transform.gameObject.GetComponent<CrateBoltController>();
                    // Each C5 crate gets a random value between -1 and 0.
                    bolt_controller.Enable(true, UnityEngine.Random.Range(-1.0f, 0.0f));   
                }
            }

            // block and fall override the prefab's values only when the attribute is present.
            if (layers[i].Attributes["block"] != null)
            {
                createAnim.canBlock =  Util.getXmlBoolNode(layers[i].Attributes["block"], false);
            }

            if (layers[i].Attributes["fall"] != null)
            {
                createAnim.canFall = Util.getXmlBoolNode(layers[i].Attributes["fall"], true);
            }
			
            if (layers[i].Attributes["transport"] != null)
            {
                // The transport target is applied only if the prefab has a
                // CrateTransformController; otherwise it is ignored.
                Vector3 targetPos = Util.getXmlVector3Node(layers[i].Attributes["transport"], Vector3.zero);
                CrateTransformController transformController = box_transform.gameObject.GetComponent<CrateTransformController>();
                if (transformController != null)
                {
                    transformController.TargetPos = targetPos;
                }
                
            }
            
            if (layers[i].Attributes["bonus"] != null)
            {
                // The bonus prefab is loaded from Prefab by name, B1 when the attribute is empty.
                // A missing prefab logs a warning and the crate is kept without a bonus.
                string diaryPath = "Prefab/" + Util.getXmlStringNode(layers[i].Attributes["bonus"], "B1");
                UnityEngine.Object tempObj = Resources.Load(diaryPath, typeof(GameObject));
                if (null == tempObj)
                {
                    Debug.LogWarning("Not Find Frefab:" + diaryPath);
                }
                else
                {
                    float bonus_y = Util.getXmlFloatNode(layers[i].Attributes["bonus_y"], 1.3f);
                    Transform diaryTrans = ((GameObject)Instantiate(tempObj)).transform;
                    diaryTrans.parent = box_transform;
                    // Parented to the crate at bonus_y above its origin in local space, 1.3 by
                    // default, so it moves with the crate.
                    diaryTrans.localPosition = new Vector3(0, bonus_y, 0);
                    int diaryID = Util.getXmlIntNode(layers[i].Attributes["diaryID"], 0);
                    // A diary ID is assigned only when it is positive; 0 or absent leaves the
                    // prefab's value.
                    if (diaryID > 0)
                    {
                        DiaryController ctrl = diaryTrans.GetComponent<DiaryController>();
                        ctrl.DirayID = diaryID;
                    }

                }
            }
            
            

        }

    }
        
    public GameObject CreateCrateWithPrefab(String prefabName, Vector3 pos)
    {
        // An unrecognized name leaves tempObj null, and Instantiate then throws.
        GameObject tempObj = null;
        switch(prefabName)
        {
        case "C0": 
            tempObj = C0;
            break;
        case "C1":
            tempObj = C1;
            break;
        case "C2":
            tempObj = C2;
            break;
        case "C3":
            tempObj = C3;
            break;
        case "C4":
            tempObj = C4;
            break;
        case "C5":
            tempObj = C5;
            break;
        case "C6":
            tempObj = C6;
            break;
        case "C7":
            tempObj = C7;
            break;
        case "C8":
            tempObj = C8;
            break;
        case "CE":
            tempObj = CE;
            m_EndingCrate = (GameObject)Instantiate(tempObj, pos, Quaternion.identity);
            return m_EndingCrate;
        case "CEE":
            tempObj = CEE;
            m_EndingCrate = (GameObject)Instantiate(tempObj, pos, Quaternion.identity);
            return m_EndingCrate;
        default:
            break;
        }

        return (GameObject)Instantiate(tempObj, pos, Quaternion.identity);
    }
    
    
    /// <summary>
    /// Spawns one DirectorTrigger prefab per level/trigger node at its integer x, y, z, adding the
    /// component if the prefab lacks it. Text and title attributes are IDs resolved through
    /// LanguageManager, empty when absent.
    /// </summary>
    public static void CreateTriggers(XmlDocument levelDoc)
    {
        string prefabPath = "Prefab/DirectorTrigger";
        UnityEngine.Object tempObj = Resources.Load(prefabPath, typeof(GameObject));
        
        XmlNodeList triggerPoints = levelDoc.SelectNodes("level/trigger");
        for (int i = 0; i < triggerPoints.Count; ++i)
        {
            XmlNode point = triggerPoints[i];
            int x = Util.getXmlIntNode(point.Attributes["x"], 0);
            int y = Util.getXmlIntNode(point.Attributes["y"], 0);
            int z = Util.getXmlIntNode(point.Attributes["z"], 0);
            
            GameObject triggerObj = (GameObject)Instantiate(tempObj, new Vector3(x, y, z), Quaternion.identity);
            
            DirectorTrigger trigger = triggerObj.GetComponent<DirectorTrigger>();
            if (trigger == null)
                trigger = triggerObj.AddComponent<DirectorTrigger>();
            
            string text_id = Util.getXmlStringNode(point.Attributes["text"], string.Empty);
            trigger.Text = LanguageManager.GetString(text_id);
            
            string title_id = Util.getXmlStringNode(point.Attributes["title"], string.Empty);
            trigger.Title = LanguageManager.GetString(title_id);
            trigger.ShowTime = Util.getXmlFloatNode(point.Attributes["showtime"], 7.0f);
            trigger.ImageIndex = Util.getXmlIntNode(point.Attributes["image"], 0);
            
            trigger.FingerPos = Util.getXmlVector3Node(point.Attributes["fingerpos"], Vector3.zero);
            trigger.FingerType = Util.getXmlIntNode(point.Attributes["fingertype"], 0);
            
            trigger.FlarePos = Util.getXmlVector3Node(point.Attributes["flarepos"], Vector3.zero);
            // A flare time of -1 is used when flaretime is absent.
            trigger.FlareTime = Util.getXmlFloatNode(point.Attributes["flaretime"], -1);
            
            trigger.NewCratePos = Util.getXmlVector3Node(point.Attributes["new_crate_pos"], Vector3.zero);
            trigger.NewCrateName = Util.getXmlStringNode(point.Attributes["new_crate_name"], string.Empty);
            trigger.DeleteCratePos = Util.getXmlVector3Node(point.Attributes["delete_crate_pos"], Vector3.zero);
            
            trigger.PauseTime = Util.getXmlFloatNode(point.Attributes["pause"], 0.0f);
            
            // Child elements without a type are skipped, as are comments and text. Only share and
            // closerto become camera actions, and other types are dropped.
            XmlNodeList cameraActions = point.SelectNodes("*");
            foreach (XmlNode child in cameraActions)
            {
                string atype = Util.getXmlStringNode(child.Attributes["type"], string.Empty);
                if (atype.Length > 0)
                {
                    // Each kept action carries time and delay, plus amount for share or distance
                    // for closerto.
                    CameraActionInfo action = new CameraActionInfo();
                    action.type = atype;
                    action.args = new Hashtable();
                    if (atype == "share")
                    {
                        action.args.Add("amount", Util.getXmlVector3Node(child.Attributes["amount"], Vector3.zero));
                        action.args.Add("time", Util.getXmlFloatNode(child.Attributes["time"], 0.0f));
                        action.args.Add("delay", Util.getXmlFloatNode(child.Attributes["delay"], 0.0f));
                        trigger.CameraActions.Add(action);
                    }
                    else if (atype == "closerto")
                    {
                        action.args.Add("distance", Util.getXmlFloatNode(child.Attributes["distance"], 0.0f));
                        action.args.Add("time", Util.getXmlFloatNode(child.Attributes["time"], 0.0f));
                        action.args.Add("delay", Util.getXmlFloatNode(child.Attributes["delay"], 0.0f));
                        trigger.CameraActions.Add(action);
                    }
                }
                
            }
        }
    }
    
    /// <summary>
    /// Coroutine that lifts the crates by height, then lowers them by speed times frame time until
    /// the next step would reach height, then floors y. E.g. y 5, height 2, speed 4 with 0.1 s
    /// frames: raised to 7, lowered to 5.4, floored to 5.
    /// </summary>
    IEnumerator DropDownLayer(GameObject[] crates, float height, float speed)
    {
        foreach (GameObject crate in crates)
        {
            crate.transform.position += new Vector3(0, height, 0);
        }
        // Waits one frame before the descent begins.
        yield return 0;

        float moved = 0.0f;
        while (true)
        {
            float diff = Time.deltaTime * speed;
            if (moved + diff >= height)
                break;

            moved += diff;
            foreach (GameObject crate in crates)
            {
                crate.transform.position -= new Vector3(0, diff, 0);
            }
            yield return 0;
        }
        foreach (GameObject crate in crates)
        {
            crate.transform.position = new Vector3(crate.transform.position.x, Mathf.FloorToInt(crate.transform.position.y),
                                                   crate.transform.position.z);
        }
    }
    
    public void OnPlayVictory(GameObject sender, System.Object arg)
    {
        // Only logs; victory handling happens elsewhere.
        Debug.Log("GOAL!!!!");
    }
    
    public void OnPlayDefeat(GameObject sender, System.Object arg)
    {

    }
    
    public void recordCratesPos()
    {
        // Notifies listeners with code 1 before pushing a snapshot that holds only the fall height
        // and fall time.
        CrateFall.Invoke(1, 0);
        
        UndoData data = new UndoData();
        data.fallHeight = m_deleteCratePosY;
        data.fallTime = m_fallTime;
        m_undoStack.Push(data);
    }
    
    public int GetMaxHeight()
    {
        return m_MaxHeight;
    }
    
    /// <summary>
    /// Number of snapshots currently stored, from all record paths.
    /// </summary>
    public int UndoSize()
    {
        return m_undoStack.Count;
    }
    
    void OnGameUndo(GameObject sender, System.Object arg)
    {
        // Notifies listeners with code 2 even when the stack is empty, then restores only the fall
        // fields.
        CrateFall.Invoke(2, 0);
        if (m_undoStack.Count > 0)
        {
            UndoData data = (UndoData)m_undoStack.Pop();
            m_deleteCratePosY = data.fallHeight;
            m_fallTime = data.fallTime;
        }
    }

    public void DoRecord()
    {
        UndoData data = new UndoData();
        data.fallHeight = m_deleteCratePosY;
        data.fallTime = m_fallTime;
        data.power = InGameData.instance.power;
        data.overPower = InGameData.instance.overPower;
        data.bonusScore = InGameData.instance.bonusScore;
        data.bonusCount = InGameData.instance.bonusCount;
        data.heightScore = InGameData.instance.heightScore;
        // Player height comes from ScoreController.CurY, not from the transform.
        data.playerHeight = playerScoreController.CurY;
        data.score = InGameData.instance.score;
        m_undoStack.Push(data);
    }
    
    /// <summary>
    /// Does nothing on an empty stack. The fall height comes back one lower than recorded, e.g. 6
    /// is restored as 5.
    /// </summary>
    public void DoUndo()
    {
        if (m_undoStack.Count > 0)
        {
            UndoData data = (UndoData)m_undoStack.Pop();
            m_deleteCratePosY = data.fallHeight - 1;
            m_fallTime = data.fallTime;
            InGameData.instance.power = data.power;
            InGameData.instance.bonusScore = data.bonusScore;
            InGameData.instance.bonusCount= data.bonusCount;
            InGameData.instance.heightScore = data.heightScore;
            playerScoreController.CurY = data.playerHeight;
            InGameData.instance.score = data.score;
            InGameData.instance.overPower = data.overPower;
        }
    }

}
