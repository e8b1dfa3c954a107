/*
 * Keeps one persistent controller that holds build flags, cursor textures, the language and an
 * optional SteamManager, and exposes them through static members. The first instance deserialized
 * claims Instance. Awake then either keeps that instance across scene loads and takes a
 * system-wide named mutex, or removes the component from any later copy. Static queries fall back
 * to defaults when no instance exists. Cursor changes go through setCursor, which the
 * system-cursor switch can block; the click cursor runs as a coroutine that the next change stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Threading;
using UnityEngine;

namespace game
{
    public class GameController : MonoBehaviour, ISerializationCallbackReceiver
    {
        #region Attributes
        /// <summary>
        /// Set in OnAfterDeserialize, which runs before Awake, so Awake can tell whether this
        /// object is the one to keep.
        /// </summary>
        private static GameController Instance;

        private SteamManager _steamManager;

        private static Mutex _mutex;

        /// <summary>
        /// Bit flags, so several build types can be active at once.
        /// </summary>
        [EnumFlags]
        [SerializeField]
        BUILDS_TYPE build_type;
        [SerializeField]
        Texture2D game_cursor;
        [SerializeField]
        Texture2D hit_cursor;
        [SerializeField]
        Texture2D finger_cursor;
        [SerializeField]
        Texture2D build_cursor;
        [SerializeField]
        Texture2D attack_cursor;
        [SerializeField]
        Texture2D heal_cursor;
        [SerializeField]
        Texture2D click_up_cursor;
        [SerializeField]
        Texture2D click_down_cursor;

        /// <summary>
        /// While true, setCursor does nothing and the OS cursor stays.
        /// </summary>
        bool is_system_cursor = false;

        [SerializeField]
        private string LANGUAGE = "en";

        #endregion

        private void Start()
        {
            Current_level_number = 1;
        }

        /// <summary>
        /// Static, so the value survives scene loads; the controller's Start resets it to 1.
        /// </summary>
        public static int Current_level_number
        {
            get;
            set;
        }

        /// <summary>
        /// Returns true only when every bit of b is set in the flags, and false when no controller
        /// exists.
        /// </summary>
        private static bool isTypeActiv(BUILDS_TYPE b)
        {
            if (Instance)
                return (Instance.build_type & b) == b;
            return false;
        }

        public static bool isGamePlayCheats
        {
            get { return isTypeActiv(BUILDS_TYPE.CHEATS); }
        }

        public static bool isSurveyMessage
        {
            get { return isTypeActiv(BUILDS_TYPE.SURVEY); }
        }

        public static bool isCollectorMode
        {
            get { return isTypeActiv(BUILDS_TYPE.COLLECTION); }
        }

        public static bool isMapCheats
        {
            get { return isTypeActiv(BUILDS_TYPE.MAP_CHEATS); }
        }

        public static bool isSteamVersion
        {
            get { return isTypeActiv(BUILDS_TYPE.STEAM); }
        }

        public static SteamManager GetSteamManager()
        {
            // Returns null when there is no controller and also in builds without the STEAM flag,
            // because Awake adds the manager only for that flag.
            return Instance ? Instance._steamManager : null;
        }

        public static string language
        {
            get { return Instance ? Instance.LANGUAGE : "en"; }
        }

        private void Awake()
        {
            if (Instance == this)
            {
                DontDestroyOnLoad(gameObject);
                InitMutex();
                if (isSteamVersion)
                {
                    _steamManager = gameObject.AddComponent<SteamManager>();

                }
            }
            else
            {
                // Removes only this component; its GameObject stays.
                Destroy(this);
            }
        }

        void OnEnable()
        {
            Application.runInBackground = false;
            is_system_cursor = false;
        }

        static void InitMutex()
        {
            try
            {
                // The Global prefix puts the name in the machine-wide namespace, and the access
                // rule lets any account open it, so every running copy of the same product
                // resolves to the same mutex.
                string mutexName = string.Format("Global\\{0}",  Application.productName);
                bool mutexCreated;

                SecurityIdentifier self = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                MutexAccessRule rule = new MutexAccessRule(self, MutexRights.FullControl,
                                                                        AccessControlType.Allow);
                MutexSecurity mutexSecurity = new MutexSecurity();
                mutexSecurity.AddAccessRule(rule);
                _mutex = MutexAcl.Create(true, mutexName, out mutexCreated, mutexSecurity);

                // createdNew is false when another process already created this name, so a second
                // running copy logs an error and quits. Exceptions are only logged, and startup
                // continues.
                if (!mutexCreated)
                {
                    _mutex = null;
                    Debug.LogError("GameController::InitMutex - failed to init mutex.");
                    Application.Quit();
                }
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("GameController::InitMutex - exception occured: {0}", e));
            }
        }

        /// <summary>
        /// Only the singleton releases the mutex, once, and only when InitMutex made it (this
        /// thread owns it then).
        /// </summary>
        void OnDisable()
        {
            if (_mutex == null || Instance != this)
                return;
            _mutex.ReleaseMutex();
            _mutex = null;
        }

        public static void setSystemCursor(bool b)
        {
            if (!Instance)
                return;
            Instance.is_system_cursor = b;
            if (b)
                Cursor.SetCursor(null, Vector2.zero,CursorMode.Auto);
            else
                setCursor(CURSOR_TYPE.GAME_CURSOR);
        }

        public static void setCursor(CURSOR_TYPE _type)
        {
            if (!Instance)
                return;
            if (Instance.is_system_cursor)
                return;
            
            // This also stops a running click-cursor coroutine, so switching away from
            // CLICK_CURSOR ends its per-frame texture swapping.
            Instance.StopAllCoroutines();

            switch (_type)
            {
            case CURSOR_TYPE.GAME_CURSOR:
                // Only the game cursor uses a non-zero hotspot. Enum values not listed here only
                // stop coroutines and leave the cursor unchanged.
                Cursor.SetCursor(Instance.game_cursor, new Vector2(21f, 0f), CursorMode.ForceSoftware);
                break;
            case CURSOR_TYPE.ATTACK_CURSOR:
                Cursor.SetCursor(Instance.attack_cursor, Vector2.zero, CursorMode.ForceSoftware);
                break;
            case CURSOR_TYPE.BUILD_CURSOR:
                Cursor.SetCursor(Instance.build_cursor, Vector2.zero, CursorMode.ForceSoftware);
                break;
            case CURSOR_TYPE.FINGER_CURSOR:
                Cursor.SetCursor(Instance.finger_cursor, Vector2.zero, CursorMode.ForceSoftware);
                break;
            case CURSOR_TYPE.HEAL_CURSOR:
                Cursor.SetCursor(Instance.heal_cursor, Vector2.zero, CursorMode.ForceSoftware);
                break;
            case CURSOR_TYPE.HIT_CURSOR:
                Cursor.SetCursor(Instance.hit_cursor, Vector2.zero, CursorMode.ForceSoftware);
                break;
            case CURSOR_TYPE.CLICK_CURSOR:
                Instance.StartCoroutine(Instance.clickCorutine());
                break;
            }
        }

        /// <summary>
        /// Runs every frame until stopped. It shows the down texture while the left button is held
        /// and the up texture otherwise, both with hotspot (32, 32).
        /// </summary>
        IEnumerator clickCorutine()
        {
            while (true)
            {
                if (Input.GetMouseButton(0))
                    Cursor.SetCursor(click_down_cursor, new Vector2(32f, 32f), CursorMode.ForceSoftware);
                else
                    Cursor.SetCursor(click_up_cursor, new Vector2(32f, 32f), CursorMode.ForceSoftware);
                yield return null;
            }
        }

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            // The first controller deserialized wins; later ones find Instance already set and
            // remove themselves in Awake.
            if (Instance == null)
                Instance = this;
        }
    }
}
