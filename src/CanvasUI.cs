/*
 * Runs a Unity battle scene's menus and match loop from one MonoBehaviour. Level buttons call
 * NewGame, which clears both armies, loads that level's LevelData row and starts the spawn timer
 * that Update checks each frame. Update spends enemyGold on enemy waves, pays the player gold each
 * wave, and shows special-power buttons when both budgets run low. It declares a win once the
 * enemy budget and army are gone, or a loss once castle energy reaches zero. Taps arrive through
 * OnPointerUp, which raycasts from the current level's camera and spends gold on the selected unit
 * type. listWarrior and listEnemyWarrior are the shared state behind the targeting, damage and
 * removal methods, and level progress lives in gameData, which is stored as two integers in a
 * file.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System;
using UnityEngine.Networking;
using System.IO;
using UnityEngine.Advertisements;

/// <summary>
/// Implementing IPointerDownHandler, even with an empty handler, is what lets Unity deliver
/// OnPointerUp to this component, and OnPointerUp is where every unit purchase starts.
/// </summary>
public class CanvasUI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    /// <summary>
    /// Enemy units alive in the current match: CreateEnemyWarrior adds to it, RemoveWarrior takes
    /// single units out, and NewGame destroys and clears all of them.
    /// </summary>
    private List<EnemyWarrior> listEnemyWarrior = new List<EnemyWarrior>();
    /// <summary>
    /// Player units alive in the current match, including horn cavalry and the archer
    /// reinforcements. The count of this list gates the horn, fire and archer buttons in Update.
    /// </summary>
    private List<Warrior> listWarrior = new List<Warrior>();
    /// <summary>
    /// One-based current level, 0 until NewGame first runs. level - 1 indexes listLevelData and
    /// levels, and (level - 1) / 2 picks the objects shared by each pair of levels.
    /// </summary>
    internal int level
    {
        get;
        set;
    }
    /// <summary>
    /// Enemy prefabs picked at random by CreateEnemyWarrior, which charges 100, 120 or 150 enemy
    /// gold for indices 0, 1 and 2.
    /// </summary>
    [SerializeField] public List<EnemyWarrior> listFirstEnemyWarrior;
    /// <summary>
    /// Player prefabs indexed by createWarriorIndex: btHeavy selects 0, btArrow selects 1 and
    /// btCavalry selects 2. CreateWarrior charges 100, 120 and 150 gold for them.
    /// </summary>
    [SerializeField] public List<Warrior> listFirstWarrior;
    #region CapsuleCollider Ref.
    /// <summary>
    /// Enemy spawn points, one list per level pair: this one serves levels 1-2, Enemy2 serves 3-4,
    /// Enemy3 serves 5-6 and Enemy4 serves 7-8.
    /// </summary>
    [SerializeField] public List<CapsuleCollider> listCapsuleEnemy1;
    [SerializeField] public List<CapsuleCollider> listCapsuleEnemy2;
    [SerializeField] public List<CapsuleCollider> listCapsuleEnemy3;
    [SerializeField] public List<CapsuleCollider> listCapsuleEnemy4;
    /// <summary>
    /// One gate per level pair, returned by GetGate through the (level - 1) / 2 index.
    /// </summary>
    [SerializeField] public List<Gate> gates;
    #endregion
    #region Buttons and Panels
    [SerializeField] public Button btArrow;
    [SerializeField] public GameObject btArrowPanel;
    [SerializeField] public Button btHeavy;
    [SerializeField] public GameObject btHeavyPanel;
    [SerializeField] public Button btCavalry;
    [SerializeField] public Button btHome;
    [SerializeField] public Button btContinue;
    [SerializeField] public Button btBomberman;
    [SerializeField] public Button btMonsterDefense;
    [SerializeField] public Button btVideo;
    [SerializeField] public Button btHorn;
    [SerializeField] public Button btFire;
    [SerializeField] public Button btWaterFall;
    [SerializeField] public Button btArcher;
    [SerializeField] public GameObject btCavalryPanel;
    [SerializeField] public GameObject fires;
    [SerializeField] public Light light1;
    [SerializeField] public Light light2;
    [SerializeField] public Light light3;
    [SerializeField] public GameObject level7ForGame;
    [SerializeField] public GameObject level8ForGame;
    [SerializeField] public GameObject tent;
    /// <summary>
    /// One collider per level pair, returned by GetCapsuleCollider through the same pair index.
    /// </summary>
    [SerializeField] public List<CapsuleCollider> listCapsuleCameraEndZ;
    /// <summary>
    /// One camera per level pair. Start records each camera's starting position into
    /// listCameraVector, in the same order.
    /// </summary>
    [SerializeField] public List<Camera> cameras;
    #endregion
    #region MageWarrior
    /// <summary>
    /// Template that WaterFall clones at the template's own position. The template itself is never
    /// activated here.
    /// </summary>
    [SerializeField]
    private MageWarrior mountedMageWarrior;
    #endregion
    /// <summary>
    /// realtimeSinceStartup stamps of recent arrow and sword events for each side. The Get methods
    /// prune entries older than one second and return how many remain.
    /// </summary>
    private List<float> listArrowHumanTime = new List<float>();
    private List<float> listArrowOrcTime = new List<float>();
    private List<float> listSwordHumanTime = new List<float>();
    private List<float> listSwordOrcTime = new List<float>();
    /// <summary>
    /// Starts at 0, so the heavy unit is selected until another unit button is pressed.
    /// </summary>
    private int createWarriorIndex;
    /// <summary>
    /// One root object per level. NewGame deactivates all of them and then activates only
    /// levels[level - 1].
    /// </summary>
    public List<GameObject> levels;
    [SerializeField] public Button btLevel1;
    [SerializeField] public Button btLevel2;
    [SerializeField] public Button btLevel3;
    [SerializeField] public Button btLevel4;
    [SerializeField] public Button btLevel5;
    [SerializeField] public Button btLevel6;
    [SerializeField] public Button btLevel7;
    [SerializeField] public Button btLevel8;
    #region UI
    [SerializeField] public Text txtGold;
    [SerializeField] public GameObject pnlLevel;
    [SerializeField] public GameObject pnlGame;
    [SerializeField] public GameObject pnlMessage;
    [SerializeField] public Button btYes;
    [SerializeField] public Button btNo;
    [SerializeField] public Text lblMessage;
    [SerializeField] public Camera firstCamera;
    [SerializeField] public SimpleHealthBar simpleHealthBar;
    [SerializeField] public ProgressBar.ProgressRadialBehaviour progressRadialBehaviour;
    #endregion
    #region Prefab Object Warriors
    [SerializeField] public Warrior greenCalavary;
    [SerializeField] public Warrior greenCalavaryMage;
    [SerializeField] public Warrior greenArcher;

    [SerializeField] public AudioClip clipHorn;
    [SerializeField] public AudioClip clipBattle;

    [SerializeField] public GameObject plane;
    #endregion
    #region Level 8
    [SerializeField] public GameObject waterFallLevel8;
    [SerializeField] public List<GameObject> roksLevel8;
    [SerializeField] public GameObject tentLevel8;
    [SerializeField] public GameObject waterDynamicLevel8;
    #endregion
    /// <summary>
    /// Starting camera positions, filled in Start in the order of cameras.
    /// </summary>
    private List<Vector3> listCameraVector = new List<Vector3>();
    /// <summary>
    /// Castle health for the current match. NewGame sets it and maxCastleEnergy to 500,
    /// DamageCastle lowers it, and a value of 0 or below ends the match as lost.
    /// </summary>
    private float castleEnergy;
    private float maxCastleEnergy;

    /// <summary>
    /// PlayRandomMsc picks an index from 0 to 2, so this list needs at least three clips.
    /// </summary>
    [SerializeField] public List<AudioClip> clips;
    #region ForGame
    /// <summary>
    /// Indexed by level - 1. Gold is the player's starting gold and EnemyGold is the enemy's
    /// spending budget. EnemyCount is how many spawns are tried per wave, and CreateWarriorTime is
    /// the number of seconds between waves.
    /// </summary>
    private List<LevelData> listLevelData = new List<LevelData>() {
        new LevelData(){ Gold = 250, EnemyGold = 2000, EnemyCount = 1, CreateWarriorTime = 4},
        new LevelData(){ Gold = 330, EnemyGold = 3000, EnemyCount = 2, CreateWarriorTime = 4},
        new LevelData(){ Gold = 200, EnemyGold = 5000, EnemyCount = 3, CreateWarriorTime = 3},
        new LevelData(){ Gold = 200, EnemyGold = 4000, EnemyCount = 3, CreateWarriorTime = 3},
        new LevelData(){ Gold = 200, EnemyGold = 7000, EnemyCount = 3, CreateWarriorTime = 2},
        new LevelData(){ Gold = 200, EnemyGold = 7000, EnemyCount = 3, CreateWarriorTime = 2},
        new LevelData(){ Gold = 200, EnemyGold = 7000, EnemyCount = 3, CreateWarriorTime = 2},
        new LevelData(){ Gold = 200, EnemyGold = 7000, EnemyCount = 3, CreateWarriorTime = 2},
    };

    [SerializeField] public AudioSource audioSourceGame;
    [SerializeField] public AudioClip clipIncorrect;
    [SerializeField] public Text lblResult;

    /// <summary>
    /// Stays Deafult while a match runs. Win or Lost stops unit purchases, keeps Continue hidden,
    /// and stops the result text being set again.
    /// </summary>
    private EResult result;
    #endregion
    /// <summary>
    /// Indexed by level - 1: SetLockImage hides a lock for each unlocked level and shows an OK mark
    /// for each completed level.
    /// </summary>
    [SerializeField] public List<Image> listLockImage;
    [SerializeField] public List<Image> listOKImage;
    /// <summary>
    /// Spawn point of the horn mage. CreateFrendly and CreateFrendlyArcher skip it when walking the
    /// child colliders of their castle objects.
    /// </summary>
    [SerializeField] public CapsuleCollider mageCapsuleCastle;
    [SerializeField] public GameObject frendlyCapsuleCastle;
    [SerializeField] public GameObject frendlyCapsuleCastleArcher;
    /// <summary>
    /// Background music source taken from pnlGame in Start. It is restarted by PlayRandomMsc,
    /// stopped by HomeClick and resumed by Continue.
    /// </summary>
    private AudioSource audioSourceGamePlay;
    private string gameId = "YOUR_UNITY_ADS_GAME_ID";
    /*Advertisement*/
    private static bool useUnity = false;
    /// <summary>
    /// Set by IsFail when an ad fails and cleared by NewGame.
    /// </summary>
    private bool isFail;
    void Start()
    {
        if (useUnity)
        {
            Advertisement.Initialize(gameId);
            StartCoroutine(ShowAdWhenReady());
        }
        // Load must run before SetLockImage at the end of Start, so the saved progress decides
        // which levels show as unlocked.
        this.Load();
        btArrow.onClick.AddListener(OnClickBtArrow);
        btHeavy.onClick.AddListener(OnClickBtHeavy);
        btCavalry.onClick.AddListener(OnClickBtCavalry);
        btHome.onClick.AddListener(OnClickHome);
        btContinue.onClick.AddListener(OnClickContinue);
        btYes.onClick.AddListener(OnClickBtYes);
        btNo.onClick.AddListener(OnClickBtNo);
        btLevel1.onClick.AddListener(OnClickLevel1);
        btLevel2.onClick.AddListener(OnClickLevel2);
        btLevel3.onClick.AddListener(OnClickLevel3);
        btLevel4.onClick.AddListener(OnClickLevel4);
        btLevel5.onClick.AddListener(OnClickLevel5);
        btLevel6.onClick.AddListener(OnClickLevel6);
        btLevel7.onClick.AddListener(OnClickLevel7);
        btLevel8.onClick.AddListener(OnClickLevel8);
        // Every level root starts hidden. The level panel is what the player sees until NewGame
        // activates one level.
        this.levels.ForEach(p => { p.SetActive(false); });
        // Positions are captured before any match, so GetCameraPosition returns each camera's
        // starting spot even after a camera has moved.
        this.cameras.ForEach(p => { this.listCameraVector.Add(p.transform.position); });

        // Each cross-promotion button opens its app if installed, or the store page otherwise.
        // LaunchControl at the end of Start decides whether each button is visible.
        btBomberman.onClick.AddListener(() => { Launch("com.music.bomberman"); });
        btMonsterDefense.onClick.AddListener(() => { Launch("com.monster.war"); });
        btVideo.onClick.AddListener(() =>
        {
            if (useUnity)
            {
                // Random.Range with int bounds excludes the upper bound, so rand is 0, 1 or 2.
                // That makes the rewarded-video path a one-in-three choice.
                int rand = UnityEngine.Random.Range(0, 3);

                if (rand == 1)
                {
                    if (GoogleMobileAdsScript.googleMobileAdsScript != null)
                    {
                        // The button is hidden as soon as a rewarded video is requested. NewGame
                        // shows it again, and IsFail hides it.
                        btVideo.gameObject.SetActive(false);
                        GoogleMobileAdsScript.googleMobileAdsScript.RequestRewardedVideo(this);
                    }
                }
                else
                {
                    ShowAd("rewardedVideo");
                }
            }
            else
            {
                if (GoogleMobileAdsScript.googleMobileAdsScript != null)
                {
                    btVideo.gameObject.SetActive(false);
                    GoogleMobileAdsScript.googleMobileAdsScript.RequestRewardedVideo(this);
                }
            }
        });
        btHorn.onClick.AddListener(() =>
        {
            // Setting the flag before the call stops Update from showing the horn button again for
            // the rest of this match. NewGame clears the flag.
            isHornClick = true;
            btHorn.gameObject.SetActive(false);
            this.CreateFrendly();
        });
        btFire.onClick.AddListener(() =>
        {
            isFireClick = true;
            btFire.gameObject.SetActive(false);
            this.Fire();
        });
        btWaterFall.onClick.AddListener(() =>
        {
            isWaterFallClick = true;
            btWaterFall.gameObject.SetActive(false);
            this.WaterFall();
        });
        btArcher.onClick.AddListener(() =>
        {
            isArcherClick = true;
            btArcher.gameObject.SetActive(false);
            this.CreateFrendlyArcher();
        });
        // Sets the enemy budget dial before any match. CreateEnemyWarrior rewrites it with the
        // remaining percentage once waves start.
        this.progressRadialBehaviour.Value = 50;
        this.SetLockImage();
        this.audioSourceGamePlay = pnlGame.GetComponent<AudioSource>();
        // Each package name is paired with the button at the same index.
        List<string> packagenames = new List<string>() { "com.music.bomberman", "com.monster.war" };
        List<Button> bts = new List<Button>() { btBomberman, btMonsterDefense };
        LaunchControl(packagenames, bts);
    }

    /// <summary>
    /// Polls every half second until Unity Ads is ready, then shows a banner. It is paused by
    /// WaitForSeconds and does not block the frame.
    /// </summary>
    private IEnumerator ShowBannerWhenReady()
    {
        while (!Advertisement.IsReady())
        {
            yield return new WaitForSeconds(0.5f);
        }
        Advertisement.Banner.Show();
    }
    /// <summary>
    /// Polls every half second until the "video" placement is ready, then shows it. It is started
    /// from Start and HomeClick only while useUnity is true.
    /// </summary>
    private IEnumerator ShowAdWhenReady()
    {
        while (!Advertisement.IsReady("video"))
        {
            yield return new WaitForSeconds(0.5f);
        }

        Advertisement.Show("video");
    }
    /// <summary>
    /// Adds 300 gold to the current balance and refreshes the label. AdCallbackhandler calls it
    /// when an ad finishes.
    /// </summary>
    public void IsReward()
    {
        gold += 300;
        this.txtGold.text = gold + "";
    }
    private void PlayRandomMsc()
    {
        // Random.Range(0, 3) yields 0, 1 or 2, which becomes the index into clips. The source is
        // stopped first so the clip can be swapped.
        int randomIndex = UnityEngine.Random.Range(0, 3);
        this.audioSourceGamePlay.Stop();
        this.audioSourceGamePlay.clip = clips[randomIndex];
        this.audioSourceGamePlay.Play();
    }
    public void IsFail(string message)
    {
        // Hides the video button after a failed ad. The flag and the button are reset by the next
        // NewGame.
        this.isFail = true;
        this.btVideo.gameObject.SetActive(false);
    }

    public void IsLeft()
    {
        if (!this.isFail)
        {

        }
    }

    private void Fire()
    {
        // Shows the level's fire object. NewGame hides it again at the start of every match.
        this.fires.gameObject.SetActive(true);
    }
    /// <summary>
    /// At most one clone exists at a time. NewGame destroys it if it is still active.
    /// </summary>
    private MageWarrior mageWarriorClone;
    private void WaterFall()
    {
        // Clones the mounted mage template at the template's own position and activates it. The
        // template stays inactive.
        this.mageWarriorClone = Instantiate(this.mountedMageWarrior);
        this.mageWarriorClone.transform.position = this.mountedMageWarrior.transform.position;
        this.mageWarriorClone.gameObject.SetActive(true);
    }
    private void Launch(string packagename)
    {
        bool isException = false;
        // Gets the current Android activity and its PackageManager through JNI. This path only
        // works in an Android player.
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject androidJavaObject = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = androidJavaObject.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject launch = null;
        try
        {
            launch = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packagename);
        }
        catch (Exception)
        {
            isException = true;
        }
        // A null launch intent means the package cannot be launched on this device. Both this and
        // an exception fall back to opening the package's store page.
        if (isException || launch == null)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + packagename);
        }
        else
        {
            androidJavaObject.Call("startActivity", launch);
        }

        // The JNI wrappers hold Java references, so each one is disposed once the launch or store
        // request has been made.
        unity.Dispose();
        androidJavaObject.Dispose();
        packageManager.Dispose();
        if (launch != null)
        {
            launch.Dispose();
        }
    }
    /// <summary>
    /// Shows each button only when its package has no launch intent, and hides it when the app can
    /// be launched. packagenames and bts must have the same length.
    /// </summary>
    private void LaunchControl(
        List<string> packagenames,
        List<Button> bts
    )
    {
        try
        {
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject androidJavaObject = unity.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject packageManager = androidJavaObject.Call<AndroidJavaObject>("getPackageManager");

            for (int i = 0; i < packagenames.Count; i++)
            {
                bool isException = false;
                AndroidJavaObject launch = null;
                try
                {
                    launch = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packagenames[i]);
                }
                catch (Exception)
                {
                    isException = true;
                }
                if (isException || launch == null)
                {
                    // The package is missing or its lookup threw, so the promotion button stays
                    // visible.
                    bts[i].gameObject.SetActive(true);
                }
                else
                {
                    bts[i].gameObject.SetActive(false);
                }

                if (launch != null)
                {
                    launch.Dispose();
                }
            }

            unity.Dispose();
            androidJavaObject.Dispose();
            packageManager.Dispose();
        }
        catch (Exception ex)
        {
            // Any failure in the activity or PackageManager lookup is only logged, and the buttons
            // keep whatever visibility they already had.
            Debug.Log(ex.Message);
        }
    }
    /// <summary>
    /// Horn reinforcement for levels 5 and 6 only. It spawns a mounted mage plus one cavalry unit
    /// per child collider of frendlyCapsuleCastle, then starts the camera flight that Update
    /// continues.
    /// </summary>
    public void CreateFrendly()
    {
        if (this.level == 5 || this.level == 6)
        {
            Warrior warrior = Instantiate(greenCalavaryMage);
            warrior.transform.position = this.mageCapsuleCastle.transform.position;
            warrior.transform.rotation = this.mageCapsuleCastle.transform.rotation;
            // WaitTime is stamped at spawn for each horn unit. The archer reinforcement does not
            // set it.
            warrior.WaitTime = DateTime.Now;
            warrior.gameObject.SetActive(true);
            listWarrior.Add(warrior);
            // Kept so that Update, HomeClick and NewGame can reach the mage's camera and horn
            // audio.
            mageWarrior = warrior;
            CapsuleCollider[] childCapsuleColliders = this.frendlyCapsuleCastle.GetComponentsInChildren<CapsuleCollider>();
            foreach (CapsuleCollider capsuleCollider in childCapsuleColliders)
            {
                // The mage spot is among the children, so it is skipped here to avoid a cavalry
                // unit on top of the mage.
                if (capsuleCollider.Equals(this.mageCapsuleCastle))
                {
                    continue;
                }
                warrior = Instantiate(this.greenCalavary);
                warrior.transform.position = capsuleCollider.transform.position;
                warrior.transform.rotation = capsuleCollider.transform.rotation;
                warrior.WaitTime = DateTime.Now;
                warrior.gameObject.SetActive(true);
                listWarrior.Add(warrior);
            }
            // cameraMage is a clone of the level camera and starts where that camera is. The
            // original camera is hidden until the flight ends or NewGame restores it.
            Camera sourceCam = GetCamera();
            cameraMage = Instantiate<Camera>(sourceCam);
            cameraMage.transform.position = sourceCam.transform.position;
            sourceCam.gameObject.SetActive(false);
            mageWarrior.audioSourceMage.clip = clipHorn;
            mageWarrior.audioSourceMage.loop = false;
            mageWarrior.audioSourceMage.Play();
        }
    }
    /// <summary>
    /// Archer reinforcement for levels 1 and 2. It spawns one archer per child collider of
    /// frendlyCapsuleCastleArcher and plays the horn from the tent when the tent has an
    /// AudioSource.
    /// </summary>
    public void CreateFrendlyArcher()
    {
        if (this.level == 1 || this.level == 2)
        {
            CapsuleCollider[] childCapsuleColliders = this.frendlyCapsuleCastleArcher.GetComponentsInChildren<CapsuleCollider>();
            foreach (CapsuleCollider capsuleCollider in childCapsuleColliders)
            {
                if (capsuleCollider.Equals(this.mageCapsuleCastle))
                {
                    continue;
                }
                Warrior warrior = Instantiate(this.greenArcher);
                warrior.transform.position = capsuleCollider.transform.position;
                warrior.transform.rotation = capsuleCollider.transform.rotation;
                warrior.gameObject.SetActive(true);
                listWarrior.Add(warrior);
            }
            AudioSource tent = this.tent.GetComponent<AudioSource>();
            if (tent != null)
            {
                tent.clip = clipHorn;
                tent.loop = false;
                tent.Play();
            }
        }
    }
    /// <summary>
    /// When every unlocked level is completed and more levels exist, this unlocks one more and
    /// saves it. Then it updates the lock and OK images. For example, with maxLevel and okLevel
    /// both at 0, maxLevel becomes 1 and level 1's lock is hidden.
    /// </summary>
    private void SetLockImage()
    {
        if (this.gameData.maxLevel == this.gameData.okLevel)
        {
            if (this.gameData.maxLevel < this.levels.Count)
            {
                this.gameData.maxLevel += 1;
                this.Save(gameData);
            }
        }
        // Lock images are only hidden here, never shown, so unlocked levels stay unlocked until
        // the scene reloads.
        for (int i = 0; i < this.gameData.maxLevel; i++)
        {
            Image image = this.listLockImage[i];
            image.gameObject.SetActive(false);
        }
        for (int i = 0; i < this.gameData.okLevel; i++)
        {
            Image image = this.listOKImage[i];
            image.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Each level button only forwards its fixed level number. NewGame rejects numbers above
    /// gameData.maxLevel.
    /// </summary>
    private void OnClickLevel1()
    {
        this.NewGame(1);
    }
    private void OnClickLevel2()
    {
        this.NewGame(2);
    }
    private void OnClickLevel3()
    {
        this.NewGame(3);
    }
    private void OnClickLevel4()
    {
        this.NewGame(4);
    }
    private void OnClickLevel5()
    {
        this.NewGame(5);
    }
    private void OnClickLevel6()
    {
        this.NewGame(6);
    }
    private void OnClickLevel7()
    {
        this.NewGame(7);
    }
    private void OnClickLevel8()
    {
        this.NewGame(8);
    }
    private void OnClickHome()
    {
        this.HomeClick();
    }
    /// <summary>
    /// Pauses the match and shows the level panel. It is reached from the Home button, the Escape
    /// key, and Update three seconds after a win or loss. It first may request an interstitial ad,
    /// or start the Unity video while useUnity is true.
    /// </summary>
    private void HomeClick()
    {
        if (useUnity)
        {
            int rand = UnityEngine.Random.Range(0, 3);

            if (rand == 1)
            {
                if (GoogleMobileAdsScript.googleMobileAdsScript != null)
                {
                    GoogleMobileAdsScript.googleMobileAdsScript.RequestInterstitial();
                }
            }
            else
            {
                StartCoroutine(ShowAdWhenReady());
            }
        }
        else
        {
            if (GoogleMobileAdsScript.googleMobileAdsScript != null)
            {
                GoogleMobileAdsScript.googleMobileAdsScript.RequestInterstitial();
            }
        }
        // Clearing waitTime stops the three-second return in Update from calling this again.
        this.waitTime = null;
        this.IsPause = true;
        // Marks when the pause began. OnClickContinue turns the elapsed time into pauseTime.
        this.previousTime = DateTime.Now;
        this.pnlLevel.SetActive(true);
        // The mage horn is paused only if it is playing, and isMageAudioPause records whether
        // Continue must resume it.
        if (this.mageWarrior != null)
        {
            if (this.mageWarrior.audioSourceMage.isPlaying)
            {
                this.mageWarrior.audioSourceMage.Pause();
                this.isMageAudioPause = true;
            }
        }
        // Continue is offered only while the match is undecided. After a win or loss the player
        // must pick a level.
        if (this.result == EResult.Deafult)
        {
            this.btContinue.gameObject.SetActive(true);
        }
        this.audioSourceGamePlay.Stop();
    }
    /// <summary>
    /// Needs previousTime from HomeClick, which is true because the Continue button is shown only
    /// there. pauseTime stretches the next spawn interval and the mage timer by the paused seconds.
    /// </summary>
    private void OnClickContinue()
    {
        this.IsPause = false;
        TimeSpan ts = DateTime.Now - this.previousTime.Value;
        this.pauseTime = ts.TotalSeconds;
        this.pnlLevel.SetActive(false);
        this.btContinue.gameObject.SetActive(false);
        if (this.isMageAudioPause)
        {
            this.isMageAudioPause = false;
            if (this.mageWarrior != null)
            {
                this.mageWarrior.audioSourceMage.Play();
            }
        }
        this.audioSourceGamePlay.Play();
    }
    /// <summary>
    /// Resets all match state for the chosen level, including flags, cameras, units, gold, castle
    /// energy, special buttons, lights and the level 7 and 8 scenery. It then restarts the spawn
    /// timer and the music.
    /// </summary>
    private void NewGame(int level)
    {
        // A locked level only plays the error sound. Nothing else changes, so the current match is
        // untouched.
        if (level > this.gameData.maxLevel)
        {
            audioSourceGame.Stop();
            this.audioSourceGame.clip = clipIncorrect;
            this.audioSourceGame.Play();
            return;
        }
        this.isFail = false;
        this.isHornClick = false;
        this.isFireClick = false;
        this.isWaterFallClick = false;
        this.isArcherClick = false;
        this.isMageAudioPause = false;
        this.mageRunTime = null;
        this.fires.gameObject.SetActive(false);
        // this.level still holds the previous level here, so this restores the camera
        // CreateFrendly may have hidden. On the first call level is 0, and (0 - 1) / 2 truncates
        // to 0 in C#.
        Camera sourceCam = GetCamera();
        if (!sourceCam.gameObject.activeSelf)
        {
            sourceCam.gameObject.SetActive(true);
        }
        if (this.mageWarrior != null)
        {
            if (this.mageWarrior.gameObject.activeSelf)
            {
                this.mageWarrior.mageCamera.gameObject.SetActive(false);
                this.mageWarrior = null;
            }
        }
        if (cameraMage != null)
        {
            this.cameraMage.gameObject.SetActive(false);
            this.cameraMage = null;
        }
        this.btVideo.gameObject.SetActive(true);

        if (this.IsPause)
        {
            this.IsPause = false;
        }
        this.pauseTime = 0;
        this.result = EResult.Deafult;
        // Both armies are destroyed and their lists emptied, so no leftover unit survives into the
        // next match.
        this.listEnemyWarrior.ForEach(p => { Destroy(p.gameObject); });
        this.listWarrior.ForEach(p => { Destroy(p.gameObject); });
        this.listWarrior.Clear();
        this.listEnemyWarrior.Clear();
        this.listArrowOrcTime.Clear();
        this.listArrowHumanTime.Clear();
        this.lblResult.text = string.Empty;
        // The level must be 1 to 8 to index the eight-row table. For example, level 3 gives 200
        // gold, an enemy budget of 5000, three spawns per wave and a 3-second interval.
        LevelData levelData = listLevelData[level - 1];
        enemyGold = levelData.EnemyGold;
        gold = levelData.Gold;
        this.txtGold.text = levelData.Gold + "";
        this.levels.ForEach(p => { p.SetActive(false); });
        this.level = level;
        this.levels[this.level - 1].SetActive(true);
        this.pnlLevel.SetActive(false);
        // The menu camera is turned off once a level's own camera takes over.
        this.firstCamera.gameObject.SetActive(false);
        castleEnergy = 500;
        maxCastleEnergy = 500;
        simpleHealthBar.UpdateBar(castleEnergy, maxCastleEnergy);
        this.btHorn.gameObject.SetActive(false);
        this.btFire.gameObject.SetActive(false);
        this.btWaterFall.gameObject.SetActive(false);
        this.btArcher.gameObject.SetActive(false);

        // The plane object is used only on level 3 and is hidden for every other level.
        if (this.level == 3)
        {
            this.plane.SetActive(true);
        }
        else
        {
            this.plane.SetActive(false);
        }
        #region Level 7 And Level 8 Cleare
        this.waterFallLevel8.SetActive(false);
        // Rock clones from the last level 8 match are destroyed even if this match is not level 8.
        foreach (var item in listCloneRocks)
        {
            Destroy(item.gameObject);
        }
        listCloneRocks.Clear();
        if (this.mageWarriorClone != null)
        {
            if (this.mageWarriorClone.gameObject.activeSelf)
            {
                Destroy(this.mageWarriorClone.gameObject);
                this.mageWarriorClone = null;
            }
        }
        this.waterDynamicLevel8.SetActive(false);
        // Keeps the water's x and z but puts it back at height 0 before it is hidden.
        this.waterDynamicLevel8.transform.position = new Vector3(waterDynamicLevel8.transform.position.x, 0.0f, waterDynamicLevel8.transform.position.z);
        if (this.level == 7)
        {
            this.level7ForGame.SetActive(true);
            this.level8ForGame.SetActive(false);
            this.tentLevel8.gameObject.SetActive(false);
        }
        else if (this.level == 8)
        {
            this.level8ForGame.SetActive(true);
            this.level7ForGame.SetActive(false);
            this.tentLevel8.gameObject.SetActive(true);
            // Rocks are cloned from their templates each time, so MageWaterFall can drop and
            // destroy the clones while the templates stay in place for the next replay.
            foreach (var item in roksLevel8)
            {
                GameObject gameObject = Instantiate(item);
                gameObject.transform.position = item.transform.position;
                gameObject.transform.rotation = item.transform.rotation;
                listCloneRocks.Add(gameObject);
                gameObject.SetActive(true);
            }
        }
        #endregion
        // Levels 3-4 use light2, levels 7-8 use light3, and every other level uses light1. Exactly
        // one of the three is left on.
        if (this.level == 3 || this.level == 4)
        {
            this.light1.gameObject.SetActive(false);
            this.light3.gameObject.SetActive(false);
            this.light2.gameObject.SetActive(true);
        }
        else if (this.level == 7 || this.level == 8)
        {
            this.light1.gameObject.SetActive(false);
            this.light2.gameObject.SetActive(false);
            this.light3.gameObject.SetActive(true);
        }
        else
        {
            this.light2.gameObject.SetActive(false);
            this.light3.gameObject.SetActive(false);
            this.light1.gameObject.SetActive(true);
        }

        // Starts the spawn timer, so the first wave comes CreateWarriorTime seconds after the
        // level opens.
        this.previousTime = DateTime.Now;
        this.PlayRandomMsc();
    }

    /// <summary>
    /// Level 8 water event. It hides the tent, hands the cloned rocks to physics, and shows the
    /// waterfall and the moving water.
    /// </summary>
    internal void MageWaterFall()
    {
        this.tentLevel8.SetActive(false);
        foreach (var item in this.listCloneRocks)
        {
            Rigidbody rigidbody = item.GetComponent<Rigidbody>();

            // Turning off isKinematic lets gravity move each rock, and each rock is destroyed 15
            // seconds later.
            rigidbody.isKinematic = false;
            Destroy(item, 15);
        }
        this.waterFallLevel8.SetActive(true);
        this.waterDynamicLevel8.SetActive(true);
    }

    /// <summary>
    /// Seconds of the last pause, used to extend spawn and mage timers. Set in OnClickContinue and
    /// cleared by NewGame or the next wave.
    /// </summary>
    public double PauseTime
    {
        get
        {
            return this.pauseTime;
        }
    }
    public bool IsPause
    {
        get;
        set;
    }
    /// <summary>
    /// Does nothing for the match while paused. Otherwise it handles the result delay, the mage
    /// camera flight, enemy waves, income and the win or loss check. Escape handling and the
    /// special-button checks run even while paused.
    /// </summary>
    private void Update()
    {
        if (!this.IsPause)
        {
            if (this.waitTime != null)
            {
                // After a win or loss, waits 3 seconds and then returns to the menu. The return
                // skips the rest of the match logic meanwhile, so no new waves spawn.
                if ((DateTime.Now - this.waitTime.Value).TotalSeconds >= 3)
                {
                    this.HomeClick();
                }
                return;
            }
            #region Mage Work
            if (this.cameraMage != null)
            {
                // Each frame the clone camera turns toward the mage's camera and moves forward 90
                // × fixedDeltaTime units. At 30 units or less it hands over to the mage's camera
                // and starts the 30-second mage view.
                this.cameraMage.transform.LookAt(this.mageWarrior.mageCamera.transform);
                this.cameraMage.transform.Translate((this.cameraMage.transform.forward * Time.fixedDeltaTime) * 90, Space.World);
                float distance = Vector3.Distance(this.cameraMage.transform.position, this.mageWarrior.mageCamera.transform.position);
                if (distance <= 30)
                {
                    this.mageWarrior.mageCamera.gameObject.SetActive(true);
                    this.cameraMage.gameObject.SetActive(false);
                    this.cameraMage = null;
                    this.mageRunTime = DateTime.Now;
                }
            }
            else if (this.mageRunTime != null)
            {
                // The mage view lasts 30 seconds plus the last recorded pause. It then switches
                // back to the level camera and stops the horn.
                if ((DateTime.Now - this.mageRunTime.Value).TotalSeconds >= (30 + this.pauseTime))
                {
                    GetCamera().gameObject.SetActive(true);
                    this.mageWarrior.mageCamera.gameObject.SetActive(false);
                    this.mageRunTime = null;
                    this.mageWarrior.audioSourceMage.Stop();
                }
            }
            #endregion Mage Work
            #region Game Work
            if (this.level > 0)
            {
                if (this.previousTime != null)
                {
                    LevelData levelData = listLevelData[this.level - 1];
                    // Waves continue only while the enemy can afford its cheapest unit at 100
                    // gold.
                    if (enemyGold >= 100)
                    {
                        // Example: on level 1, the interval is 4 seconds. After a 10-second pause
                        // previousTime is the pause start and pauseTime is 10, so the wave fires 4
                        // seconds after Continue.
                        if ((DateTime.Now - this.previousTime.Value).TotalSeconds >= (levelData.CreateWarriorTime + this.pauseTime))
                        {
                            if (this.pauseTime != 0)
                            {
                                this.pauseTime = 0;
                            }
                            this.previousTime = DateTime.Now;
                            // EnemyCount spawn attempts per wave. Each attempt may skip if the
                            // random unit costs more than what is left.
                            for (int i = 0; i < levelData.EnemyCount; i++)
                            {
                                this.CreateEnemyWarrior();
                            }
                            // Each wave also pays the player a fixed amount per level, for example
                            // 100 gold on level 1 and 280 on level 3.
                            if (this.level == 1)
                            {
                                gold += 100;
                            }
                            else if (this.level == 2)
                            {
                                gold += 140;
                            }
                            else if (this.level == 3)
                            {
                                gold += 280;
                            }
                            else if (this.level == 4)
                            {
                                gold += 250;
                            }
                            else if (this.level == 5)
                            {
                                gold += 290;
                            }
                            else if (this.level == 6)
                            {
                                gold += 220;
                            }
                            else if (this.level == 7)
                            {
                                gold += 290;
                            }
                            else if (this.level == 8)
                            {
                                gold += 220;
                            }
                            this.txtGold.text = gold + "";
                        }
                    }
                    // A win needs the enemy budget under 100 and no enemy alive. The result guard
                    // makes the text, save and unlock happen only once.
                    if ((enemyGold < 100) && this.listEnemyWarrior.Count == 0)
                    {
                        if (this.result == EResult.Deafult)
                        {
                            this.waitTime = DateTime.Now;
                            this.lblResult.text = "YOU WIN";
                            this.result = EResult.Win;

                            // Only beating the highest unlocked level advances progress. For
                            // example, winning level 3 with maxLevel 3 sets okLevel to 3 and
                            // maxLevel to 4, capped at the number of levels.
                            if (this.gameData.maxLevel == this.level)
                            {
                                this.gameData.okLevel = this.level;
                                this.gameData.maxLevel += 1;

                                if (this.gameData.maxLevel > this.levels.Count)
                                {
                                    this.gameData.maxLevel = this.levels.Count;
                                }
                            }
                            this.Save(gameData);
                            this.SetLockImage();
                        }
                    }
                    else if (castleEnergy <= 0)
                    {
                        this.waitTime = DateTime.Now;
                        if (this.result == EResult.Deafult)
                        {
                            this.lblResult.text = "YOU LOST";
                            this.result = EResult.Lost;
                        }
                    }
                }
            }
            #endregion
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape shows the quit dialog while on the level panel and otherwise pauses to the
            // menu. It does nothing while the dialog is already open.
            if (!pnlMessage.activeSelf)
            {
                if (pnlLevel.activeSelf)
                {
                    this.pnlMessage.SetActive(true);
                }
                else
                {
                    HomeClick();
                }
            }
        }
        // Each special button appears at most once per match, only on its own level, and only
        // after its click flag is unset and the button is hidden. Horn and fire need both budgets
        // under 100 and at most 40 or 30 player units.
        if (this.level == 6)
        {
            if (!this.isHornClick && !this.btHorn.gameObject.activeSelf)
            {
                if (this.gold < 100 && this.enemyGold < 100)
                {
                    if (this.listWarrior.Count <= 40)
                    {
                        this.btHorn.gameObject.SetActive(true);
                    }
                }
            }
        }
        else if (this.level == 4)
        {
            if (!this.isFireClick && !this.btFire.gameObject.activeSelf)
            {
                if (this.gold < 100 && this.enemyGold < 100)
                {
                    if (this.listWarrior.Count <= 30)
                    {
                        this.btFire.gameObject.SetActive(true);
                    }
                }
            }
        }
        else if (this.level == 8)
        {
            if (!this.isWaterFallClick && !this.btWaterFall.gameObject.activeSelf)
            {
                // On level 8 the waterfall button depends on the enemy crowd near the water, and
                // ControlDamage decides whether to show it.
                this.ControlDamage(this.waterDynamicLevel8.transform.position);
            }
        }
        else if (this.level == 2)
        {
            if (!this.isArcherClick && !this.btArcher.gameObject.activeSelf)
            {
                // The archer button uses a 300 threshold for both budgets, higher than the horn
                // and fire buttons.
                if (this.gold < 300 && this.enemyGold < 300)
                {
                    if (this.listWarrior.Count <= 30)
                    {
                        this.btArcher.gameObject.SetActive(true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Writes straight to the result label. The next NewGame clears it.
    /// </summary>
    public void ShowMessage(string message)
    {
        this.lblResult.text = message;
    }

    /// <summary>
    /// Selects unit type 1 for CreateWarrior. Its panel is set to half opacity after ClearColor
    /// makes all three panels transparent.
    /// </summary>
    private void OnClickBtArrow()
    {
        this.createWarriorIndex = 1;
        this.ClearColor();
        Color color = btArrowPanel.GetComponent<Image>().color;
        this.btArrowPanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0.5f);
    }
    private void OnClickBtHeavy()
    {
        this.createWarriorIndex = 0;
        this.ClearColor();
        Color color = btHeavyPanel.GetComponent<Image>().color;
        this.btHeavyPanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0.5f);
    }

    private void OnClickBtCavalry()
    {
        this.createWarriorIndex = 2;
        this.ClearColor();
        Color color = btCavalryPanel.GetComponent<Image>().color;
        this.btCavalryPanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0.5f);
    }

    /// <summary>
    /// The Yes button of the quit dialog opened by Escape from the level panel.
    /// </summary>
    private void OnClickBtYes()
    {
        Application.Quit();
    }
    private void OnClickBtNo()
    {
        this.pnlMessage.SetActive(false);
    }
    /// <summary>
    /// Sets the alpha of all three unit-selection panels to 0 and keeps their RGB, so only the
    /// newly selected panel shows highlighted.
    /// </summary>
    private void ClearColor()
    {
        Color color = btArrowPanel.GetComponent<Image>().color;
        this.btArrowPanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0.0f);

        color = btCavalryPanel.GetComponent<Image>().color;
        this.btCavalryPanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0.0f);

        color = btHeavyPanel.GetComponent<Image>().color;
        this.btHeavyPanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0.0f);
    }
    /// <summary>
    /// Spends enemy gold on one random enemy unit and places it at a random spawn point of the
    /// current level pair. It also updates the budget dial.
    /// </summary>
    private void CreateEnemyWarrior()
    {
        // Below 100 nothing is affordable, so the dial shows 0 and nothing spawns.
        if (this.enemyGold < 100)
        {
            this.progressRadialBehaviour.Value = 0;
            return;
        }
        // Random.Range with int bounds excludes Count, so every prefab index is possible.
        int index = UnityEngine.Random.Range(0, this.listFirstEnemyWarrior.Count);
        switch (index)
        {
            case 0:
                if (this.enemyGold < 100)
                {
                    return;
                }
                this.enemyGold -= 100;
                break;
            case 1:
                if (this.enemyGold < 120)
                {
                    return;
                }
                this.enemyGold -= 120;
                break;
            case 2:
                if (this.enemyGold < 150)
                {
                    return;
                }
                this.enemyGold -= 150;
                break;
        }
        LevelData levelData = listLevelData[this.level - 1];
        // Remaining budget as a percentage of the level's starting budget. For example, on level
        // 1, 2000 - 100 = 1900 gives (1900 / 2000) × 100 = 95.
        this.progressRadialBehaviour.Value = (int)(((float)enemyGold / levelData.EnemyGold) * 100);
        EnemyWarrior enemyWarrior = Instantiate(this.listFirstEnemyWarrior[index]);
        List<CapsuleCollider> list = listCapsuleEnemy1;
        // (level - 1) / 2 maps levels 1-2 to 0, 3-4 to 1, 5-6 to 2 and 7-8 to 3. For example,
        // level 6 gives 5 / 2 = 2 and uses listCapsuleEnemy3.
        if ((level - 1) / 2 == 1)
        {
            list = listCapsuleEnemy2;
        }
        else if ((level - 1) / 2 == 2)
        {
            list = listCapsuleEnemy3;
        }
        else if ((level - 1) / 2 == 3)
        {
            list = listCapsuleEnemy4;
        }
        CapsuleCollider capsuleCollider = list[UnityEngine.Random.Range(0, list.Count)];
        enemyWarrior.transform.position = capsuleCollider.transform.position;
        enemyWarrior.gameObject.SetActive(true);
        this.listEnemyWarrior.Add(enemyWarrior);
    }

    /// <summary>
    /// Damages every unit of both sides standing low, at y of 1 or below, within 30 units in x and
    /// 20 in z of waterCenter. Units higher up are spared.
    /// </summary>
    internal void DamageAllWarrior(Vector3 waterCenter, float damage)
    {
        foreach (var item in this.listEnemyWarrior)
        {
            float difX = Mathf.Abs(item.transform.position.x - waterCenter.x);
            float difZ = Mathf.Abs(item.transform.position.z - waterCenter.z);

            if (difX < 30 && difZ < 20)
            {
                if (item.transform.position.y <= 1.0f)
                {
                    item.Damage(damage);
                }
            }
        }
        foreach (var item in this.listWarrior)
        {
            float difX = Mathf.Abs(item.transform.position.x - waterCenter.x);
            float difZ = Mathf.Abs(item.transform.position.z - waterCenter.z);
            if (difX < 30 && difZ < 20)
            {
                if (item.transform.position.y <= 1.0f)
                {
                    item.Damage(damage);
                }
            }
        }
    }
    /// <summary>
    /// Counts enemies in the same low box around waterCenter that DamageAllWarrior uses. More than
    /// 35 reveals the waterfall button, unless it was already used or is already shown.
    /// </summary>
    internal void ControlDamage(Vector3 waterCenter)
    {
        int count = 0;
        foreach (var item in this.listEnemyWarrior)
        {
            float difX = Mathf.Abs(item.transform.position.x - waterCenter.x);
            float difZ = Mathf.Abs(item.transform.position.z - waterCenter.z);

            if (difX < 30 && difZ < 20)
            {
                if (item.transform.position.y <= 1.0f)
                {
                    count += 1;
                }
            }
        }
        if (count > 35 && !this.isWaterFallClick && !this.btWaterFall.gameObject.activeSelf)
        {
            this.btWaterFall.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Buys one player unit of the selected type at position. It checks placement rules and gold in
    /// order, plays the error clip on any refusal, and adds the unit to listWarrior. Nothing can be
    /// bought once the match is decided.
    /// </summary>
    private void CreateWarrior(Vector3 position, bool isOnGate = false, bool isNoArcher = false, bool isOnTower = false)
    {
        if (this.result != EResult.Deafult)
        {
            return;
        }
        // Gates and towers accept only type 1, the unit selected by btArrow.
        if (this.createWarriorIndex != 1 && isOnGate)
        {
            this.audioSourceGame.Stop();
            this.audioSourceGame.clip = clipIncorrect;
            this.audioSourceGame.Play();
            return;
        }
        // The reverse rule: type 1 cannot be placed on floors marked noArcher.
        if (this.createWarriorIndex == 1 && isNoArcher)
        {
            this.audioSourceGame.Stop();
            this.audioSourceGame.clip = clipIncorrect;
            this.audioSourceGame.Play();
            return;
        }
        // Costs are 100 for type 0, 120 for type 1 and 150 for type 2. Gold is checked before it
        // is spent, so the balance never drops below zero here.
        if (this.createWarriorIndex == 0)
        {
            if (this.gold < 100)
            {
                this.audioSourceGame.Stop();
                this.audioSourceGame.clip = clipIncorrect;
                this.audioSourceGame.Play();
                return;
            }
            gold -= 100;
            this.txtGold.text = gold + "";
        }
        else if (this.createWarriorIndex == 1)
        {
            if (this.gold < 120)
            {
                this.audioSourceGame.Stop();
                this.audioSourceGame.clip = clipIncorrect;
                this.audioSourceGame.Play();
                return;
            }
            gold -= 120;
            this.txtGold.text = gold + "";
        }
        else if (this.createWarriorIndex == 2)
        {
            if (this.gold < 150)
            {
                this.audioSourceGame.Stop();
                this.audioSourceGame.clip = clipIncorrect;
                this.audioSourceGame.Play();
                return;
            }
            gold -= 150;
            this.txtGold.text = gold + "";
        }
        Warrior warrior = Instantiate(this.listFirstWarrior[this.createWarriorIndex]);
        warrior.transform.position = position;
        warrior.SetOnGate(isOnGate);
        warrior.SetOnTower(isOnTower);
        warrior.gameObject.SetActive(true);
        this.listWarrior.Add(warrior);
    }
    /// <summary>
    /// Returns the nearest player unit to enemyWarrior. Units on gates are only targeted by enemy
    /// archers. With no candidate, Warrior_ is null and Distance is float.MaxValue.
    /// </summary>
    internal TargetWarrior FindWarrior(EnemyWarrior enemyWarrior)
    {
        float distanceMin = float.MaxValue;
        Warrior targetWarrior = null;
        foreach (Warrior warrior in this.listWarrior)
        {
            if (warrior.IsOnGate)
            {
                if (enemyWarrior.warriorFightType != EWarriorFightType.Archer)
                {
                    continue;
                }
            }
            float distance = Vector3.Distance(warrior.transform.position, enemyWarrior.transform.position);
            if (distance < distanceMin)
            {
                distanceMin = distance;
                targetWarrior = warrior;
            }
        }
        return new TargetWarrior() { Warrior_ = targetWarrior, Distance = distanceMin };
    }
    /// <summary>
    /// Returns the nearest enemy to warrior. A gate unit not on a tower ignores enemies less than 5
    /// units away in z, so an enemy at z 12 is skipped by a gate unit at z 10. With no candidate,
    /// EnemyWarrior_ is null and Distance is float.MaxValue.
    /// </summary>
    internal TargetEnemyWarrior FindEnemyWarrior(Warrior warrior)
    {
        float distanceMin = float.MaxValue;
        EnemyWarrior targetWarrior = null;
        foreach (EnemyWarrior enemyWarrior in this.listEnemyWarrior)
        {
            if (warrior.IsOnGate && !warrior.IsOnTower)
            {
                if (Mathf.Abs(enemyWarrior.transform.position.z - warrior.transform.position.z) < 5)
                {
                    continue;
                }
            }
            float distance = Vector3.Distance(warrior.transform.position, enemyWarrior.transform.position);
            if (distance < distanceMin)
            {
                distanceMin = distance;
                targetWarrior = enemyWarrior;
            }
        }
        return new TargetEnemyWarrior() { EnemyWarrior_ = targetWarrior, Distance = distanceMin };
    }
    /// <summary>
    /// Removes the unit from the list that matches its type. Other types are ignored, and
    /// List.Remove just returns false when the unit is already gone.
    /// </summary>
    internal void RemoveWarrior(MonoBehaviour monoBehaviour)
    {
        if (monoBehaviour is Warrior)
        {
            this.listWarrior.Remove((Warrior)monoBehaviour);
        }
        else if (monoBehaviour is EnemyWarrior)
        {
            this.listEnemyWarrior.Remove((EnemyWarrior)monoBehaviour);
        }
    }
    /// <summary>
    /// Required by IDragHandler. Drags are ignored.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {

    }
    /// <summary>
    /// Raycasts from the current level's camera through the mouse position. The component type of
    /// the hit object decides how CreateWarrior places the unit: a floor passes its noArcher flag,
    /// a tower counts as both gate and tower, and a gate counts as gate only.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        RaycastHit hit = new RaycastHit();
        Camera camera = GetCamera();
        bool isCastHit = Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit);
        if (isCastHit)
        {
            GameObject gameObject = hit.transform.gameObject;
            // GetComponent<MonoBehaviour> returns the first MonoBehaviour on the hit object, so
            // the floor, tower or gate script must be that first one to be recognised.
            MonoBehaviour monoBehaviour = gameObject.GetComponent<MonoBehaviour>();
            if (monoBehaviour is PlaneFloor)
            {
                this.CreateWarrior(hit.point, isNoArcher: ((PlaneFloor)monoBehaviour).noArcher);
            }
            else if (monoBehaviour is ArcherTower)
            {
                this.CreateWarrior(hit.point, isOnGate: true, isOnTower: true);
            }
            else if (monoBehaviour is Gate)
            {
                this.CreateWarrior(hit.point, isOnGate: true);
            }
        }
    }
    /// <summary>
    /// Intentionally empty. Having it makes Unity send OnPointerUp to this component.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {

    }
    /// <summary>
    /// Records the current real time for the unit's side. Types other than Human and Orc are not
    /// recorded.
    /// </summary>
    public void AddArrowTime(BaseWarrior baseWarrior)
    {
        if (baseWarrior.warriorType == EWarriorType.Human)
        {
            this.listArrowHumanTime.Add(Time.realtimeSinceStartup);
        }
        else if (baseWarrior.warriorType == EWarriorType.Orc)
        {
            this.listArrowOrcTime.Add(Time.realtimeSinceStartup);
        }
    }
    public void AddSwordTime(BaseWarrior baseWarrior)
    {
        if (baseWarrior.warriorType == EWarriorType.Human)
        {
            this.listSwordHumanTime.Add(Time.realtimeSinceStartup);
        }
        else if (baseWarrior.warriorType == EWarriorType.Orc)
        {
            this.listSwordOrcTime.Add(Time.realtimeSinceStartup);
        }
    }
    /// <summary>
    /// Prunes entries older than one second and returns how many remain for the unit's side. For
    /// example, at time 11.6 with stamps 10.2, 10.9 and 11.5, 10.2 is removed and 2 is returned.
    /// </summary>
    public int GetArrowTime(BaseWarrior baseWarrior)
    {
        float second = 1;
        if (baseWarrior.warriorType == EWarriorType.Human)
        {
            // i advances only when nothing is removed, because RemoveAt shifts the next entry into
            // slot i.
            for (int i = 0; i < this.listArrowHumanTime.Count;)
            {
                if (Time.realtimeSinceStartup > (this.listArrowHumanTime[i] + second))
                {
                    this.listArrowHumanTime.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            return this.listArrowHumanTime.Count;
        }
        else if (baseWarrior.warriorType == EWarriorType.Orc)
        {
            for (int i = 0; i < this.listArrowOrcTime.Count;)
            {
                if (Time.realtimeSinceStartup > (this.listArrowOrcTime[i] + second))
                {
                    this.listArrowOrcTime.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            return this.listArrowOrcTime.Count;
        }
        // Types other than Human and Orc get int.MaxValue instead of a real count.
        return int.MaxValue;
    }
    /// <summary>
    /// Same one-second sliding window as GetArrowTime, applied to the sword stamps.
    /// </summary>
    public int GetSwordTime(BaseWarrior baseWarrior)
    {
        float second = 1;
        if (baseWarrior.warriorType == EWarriorType.Human)
        {
            for (int i = 0; i < this.listSwordHumanTime.Count;)
            {
                if (Time.realtimeSinceStartup > (this.listSwordHumanTime[i] + second))
                {
                    this.listSwordHumanTime.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            return this.listSwordHumanTime.Count;
        }
        else if (baseWarrior.warriorType == EWarriorType.Orc)
        {
            for (int i = 0; i < this.listSwordOrcTime.Count;)
            {
                if (Time.realtimeSinceStartup > (this.listSwordOrcTime[i] + second))
                {
                    this.listSwordOrcTime.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            return this.listSwordOrcTime.Count;
        }
        return int.MaxValue;
    }
    /// <summary>
    /// All four getters below use (level - 1) / 2, so levels 1-2 share entry 0 and levels 7-8 share
    /// entry 3. Each list needs four entries.
    /// </summary>
    public Gate GetGate()
    {
        return this.gates[(level - 1) / 2];
    }
    public Camera GetCamera()
    {
        return this.cameras[(level - 1) / 2];
    }
    public Vector3 GetCameraPosition()
    {
        return this.listCameraVector[(level - 1) / 2];
    }
    public CapsuleCollider GetCapsuleCollider()
    {
        return this.listCapsuleCameraEndZ[(level - 1) / 2];
    }
    /// <summary>
    /// Lowers castle energy and redraws the bar. Update treats 0 or below as a loss. Energy can go
    /// negative, and the bar receives that value as is.
    /// </summary>
    public void DamageCastle(float damage)
    {
        castleEnergy -= damage;
        simpleHealthBar.UpdateBar(castleEnergy, maxCastleEnergy);
    }

    /// <summary>
    /// Damages every living unit of both sides inside the x range xl to xr and z range zt to zb.
    /// Both ranges include their bounds, and units with energy 0 or below are skipped.
    /// </summary>
    public void FireDamage(float damage, float xl, float xr, float zt, float zb)
    {
        foreach (var warrior in this.listWarrior)
        {
            if (warrior.energy > 0)
            {
                if (warrior.transform.position.x >= xl)
                {
                    if (warrior.transform.position.x <= xr)
                    {
                        if (warrior.transform.position.z >= zt)
                        {
                            if (warrior.transform.position.z <= zb)
                            {
                                warrior.Damage(damage);
                            }
                        }
                    }
                }
            }
        }
        foreach (var warrior in this.listEnemyWarrior)
        {
            if (warrior.energy > 0)
            {
                if (warrior.transform.position.x >= xl)
                {
                    if (warrior.transform.position.x <= xr)
                    {
                        if (warrior.transform.position.z >= zt)
                        {
                            if (warrior.transform.position.z <= zb)
                            {
                                warrior.Damage(damage);
                            }
                        }
                    }
                }
            }
        }
    }
    #region For Load&Save
    /// <summary>
    /// Progress data: maxLevel is the highest level that can be started and okLevel the highest
    /// completed level. Load fills it from disk in Start.
    /// </summary>
    private GameData gameData = new GameData();
    /// <summary>
    /// Writes maxLevel then okLevel as two 4-byte integers to gm.bin in persistentDataPath. Load
    /// reads them back in the same order.
    /// </summary>
    private void Save(GameData gameData)
    {
        FileStream file = new FileStream(Application.persistentDataPath + "/gm.bin", FileMode.OpenOrCreate);
        BinaryWriter writer = new BinaryWriter(file);
        writer.Write(gameData.maxLevel);
        writer.Write(gameData.okLevel);
        // Closing the writer also closes the FileStream under it.
        writer.Close();
    }
    /// <summary>
    /// Reads the two integers in the order Save wrote them. Without the file, gameData keeps its
    /// initial values.
    /// </summary>
    private void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/gm.bin"))
        {
            FileStream file = File.Open(Application.persistentDataPath + "/gm.bin", FileMode.Open);
            BinaryReader reader = new BinaryReader(file);
            this.gameData.maxLevel = reader.ReadInt32();
            this.gameData.okLevel = reader.ReadInt32();
            reader.Close();
        }
    }
    #endregion
    #region Ad
    /// <summary>
    /// Match state shared by Update, NewGame, HomeClick and the spawn and purchase methods.
    /// </summary>
    private Camera cameraMage;
    private Warrior mageWarrior;
    private bool isMageAudioPause;
    private int gold;
    /// <summary>
    /// Start of the current spawn interval, or the moment the pause began. Null until the first
    /// NewGame, which is why Update checks it before spawning.
    /// </summary>
    private DateTime? previousTime;
    private List<GameObject> listCloneRocks = new List<GameObject>();
    private double pauseTime;
    /// <summary>
    /// Set when a win or loss is decided. Update returns to the menu 3 seconds after it, and
    /// HomeClick clears it.
    /// </summary>
    private DateTime? waitTime;
    /// <summary>
    /// Set when the mage camera takes over and cleared when the 30-second mage view ends or a new
    /// match starts.
    /// </summary>
    private DateTime? mageRunTime;
    private bool isHornClick;
    private bool isFireClick;
    private bool isWaterFallClick;
    private bool isArcherClick;
    /// <summary>
    /// Enemy spending budget. It starts at the level's EnemyGold and falls by 100, 120 or 150 per
    /// spawned unit, and a value under 100 both ends waves and allows a win.
    /// </summary>
    private int enemyGold;
    /// <summary>
    /// Shows a Unity Ads placement with AdCallbackhandler as the result callback. An empty zone is
    /// turned into null first, and nothing is shown when the placement is not ready.
    /// </summary>
    public void ShowAd(string zone = "")
    {
        if (string.Equals(zone, ""))
        {
            zone = null;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;

        if (Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone, options);
        }
    }

    /// <summary>
    /// Routes the ad result: finished adds 300 gold through IsReward, skipped calls IsLeft, and
    /// failed hides the video button through IsFail.
    /// </summary>
    void AdCallbackhandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");
                this.IsReward();
                break;
            case ShowResult.Skipped:
                this.IsLeft();
                Debug.Log("Ad skipped. Son, I am dissapointed in you");
                break;
            case ShowResult.Failed:
                this.IsFail("I swear this has never happened to me before");
                Debug.Log("I swear this has never happened to me before");
                break;
        }
    }
    /// <summary>
    /// Stops game time with timeScale 0 while an ad is showing. After one frame it waits until the
    /// ad closes and then restores the previous time scale.
    /// </summary>
    private IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        yield return null;

        while (Advertisement.isShowing)
            yield return null;

        Time.timeScale = currentTimeScale;
    }
    #endregion
}
