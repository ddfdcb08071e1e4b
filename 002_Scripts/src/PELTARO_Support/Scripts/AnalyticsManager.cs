using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace PELTARO
{
    public class AnalyticsManager : SingletonMonoBehaviourClass<AnalyticsManager>
    {
        #region Common
        [System.NonSerialized]
        [HideInInspector]
        public List<GASDKInfo> SDKs;
        [HideInInspector]
        public GameObject GoogleGAObj;
        [HideInInspector]
        public GameObject UniParseObj;

        string userId = string.Empty;
        [HideInInspector]
        public static string ConfigPathFile
        {
            get
            {
                return "Assets/PELTARO_Support/Resources/GAConfig.txt";
            }
        }
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            Init();
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            DispatchCall("Update_");
        }

        void OnDestroy()
        {
            Debug.Log("AnalytidsManager is destroied!!");
        }

        public void AddConfigData(string classname)
        {
            if (!classname.Contains("PELTARO."))
            {
                classname = "PELTARO." + classname;
            }

            var assembly = System.Reflection.Assembly.GetExecutingAssembly();

            GASDKInfo info = (GASDKInfo)assembly.CreateInstance(classname);
            if (info != null)
            {
                SDKs.Add(info);
            }
        }

        public void InitConfigData()
        {
            SDKs = new List<GASDKInfo>();

            int count = Enum.GetNames(typeof(GASDKEnum)).Length;

            //创建GASDKEnum枚举里有的SDK
            for (int i = 0; i < count; ++i)
            {
                GASDKEnum sdk = (GASDKEnum)i;
                string sdkName = sdk.ToString();

                //也可以通过name创建对应的类
                string name = "PELTARO." + sdkName;
                AddConfigData(name);
            }
        }

        public void LoadConfigData()
        {
            var textAsset = Resources.Load<TextAsset>("GAConfig");
            if (textAsset != null)
            {
                string ConfigJson = textAsset.text;

                SDKs = JsonConvert.DeserializeObject<List<GASDKInfo>>(ConfigJson,
                            new JsonSerializerSettings
                            {
                                TypeNameHandling = TypeNameHandling.All
                            });

                Debug.Log("+++++++++++Load GAConfig file complete!++++++++++++");
                Resources.UnloadAsset(textAsset);
            }
        }

        public void SaveConfigData()
        {
            string configJson = JsonConvert.SerializeObject(this.SDKs,
                            Formatting.None,
                            new JsonSerializerSettings
                            {
                                TypeNameHandling = TypeNameHandling.All
                            });

            StreamWriter writer = File.CreateText(Application.dataPath + "/../" + ConfigPathFile);
            writer.Write(configJson);
            writer.Flush();
            writer.Close();
        }

        public void CopyGooglyGAConfig(GASDKInfo info)
        {
        }

        public void GenerateUniParseConfig(GASDKInfo info)
        {
            LoggerCISGA logInfo = (LoggerCISGA)info;

            UniParse uniparseScript = null;
            //Try to find UniParse Object
            if (UniParseObj == null)
            {
                Debug.Log("Try to find UniParse");
                UniParseObj = GameObject.Find("UniParse");
                //If not find, we will create a new one 				
                if (UniParseObj == null)
                {
                    Debug.Log("UniParse is null, create a new one");
                    UniParseObj = new GameObject();
                    UniParseObj.AddComponent<UniParse>();
                    UniParseObj.name = "UniParse";
                }
            }

            //If find UniParse We will active it.		
            if (UniParseObj != null)
            {
                uniparseScript = UniParseObj.GetComponent<UniParse>();
                Debug.Log("Set uniparse don't destroyOnLoad");
                DontDestroyOnLoad(UniParseObj);
            }


            if (uniparseScript != null)
            {
                CloudConfig cloudConfig;
                if (uniparseScript.config != null && uniparseScript.config.Length > 0)
                {
                    if (uniparseScript.config[0] == null)
                    {
                        uniparseScript.config[0] = new CloudConfig();
                    }

                    cloudConfig = uniparseScript.config[0];
                }
                else
                {
                    uniparseScript.config = new CloudConfig[1];
                    uniparseScript.config[0] = new CloudConfig();
                    cloudConfig = uniparseScript.config[0];
                }

                cloudConfig.key = logInfo.key;
                cloudConfig.id = logInfo.id;
                cloudConfig.service = logInfo.ServiceName;
                if (cloudConfig.service == CloudConfigEnum.Parse)
                {
                    cloudConfig.url = @"https://api.parse.com/1";
                    cloudConfig.headerID = @"X-Parse-Application-Id";
                    cloudConfig.headerKey = @"X-Parse-REST-API-Key";
                }
                else if (cloudConfig.service == CloudConfigEnum.Avos)
                {
                    cloudConfig.url = @"https://api.leancloud.cn/1.1";
                    cloudConfig.headerID = @"X-AVOSCloud-Application-Id";
                    cloudConfig.headerKey = @"X-AVOSCloud-Application-Key";
                }
            }
        }

        void InitGAManager()
        {
            //Check Config file is existed
            var textAsset = Resources.Load<TextAsset>("GAConfig");
            if (textAsset == null)
            {
                InitConfigData();
#if UNITY_EDITOR
                SaveConfigData();	// a player cannot write into the project's assets
#endif
            }
            else
            {
                LoadConfigData();
                Resources.UnloadAsset(textAsset);
            }

            GoogleCISGA gInfo = (GoogleCISGA)GetSDKByName("GoogleCISGA");
            if (gInfo != null && gInfo.IsActive)
            {
                CopyGooglyGAConfig(gInfo);
            }

            GenerateUniParseConfig(this.GetSDKByName("LoggerCISGA"));
        }

        GASDKInfo GetSDKByName(string name)
        {
            if (this.SDKs == null)
            {
                return null;
            }

            foreach (GASDKInfo info in this.SDKs)
            {
                if (info.Name == name)
                {
                    return info;
                }
            }

            return null;
        }

        private void DispatchCall(string prefix, params object[] args)
        {
            string[] enumNames = Enum.GetNames(typeof(GASDKEnum));
            Type type = GetType();

            foreach (var name in enumNames)
            {
                GASDKInfo info = GetSDKByName(name);
                if (info == null || !info.IsActive)
                {
                    continue;
                }


                string fullMethodName = prefix + name;
                MethodInfo methodInfo = type.GetMethod(fullMethodName, BindingFlags.Instance | BindingFlags.NonPublic);

                if (methodInfo != null)
                {
                    methodInfo.Invoke(this, args);
                }
            }
        }

        private GAResultEnum Init()
        {
            InitGAManager();
            DispatchCall("Init_");
            return GAResultEnum.Ok;
        }



        public void StartSession()
        {
            DispatchCall("StartSession_");
        }

        public void EndSession()
        {
            DispatchCall("EndSession_");
        }

        public void LogEvent(string eventName)
        {
            DispatchCall("LogEvent_", eventName);
        }

        public void LogEventWithData(string eventName, AMDictionary parameters)
        {
            DispatchCall("LogEventWithData_", eventName, parameters);
        }

        public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode, float paygrid = 0.0f)
        {
            DispatchCall("LogTransaction_", transID, affiliation, revenue, tax, shipping, currencyCode, paygrid);
        }

        public void LogException(string exceptionDescription, bool isFatal)
        {
            DispatchCall("LogException_", exceptionDescription, isFatal);
        }

        /// <summary>
        /// Logs the user data.包括年龄和性别
        /// </summary>
        /// <param name="age">Age.</param>
        /// <param name="gender">Gender.</param>
        public void LogUserData(int age, string gender = "", string userId = "", string version = "")
        {
            DispatchCall("LogUserData_", age, gender, userId, version);
        }
        #endregion Common

        #region GoogleCISGA
        //Google Analytics methods
        GoogleAnalyticsV3 GetV3Script()
        {
            GoogleAnalyticsV3 ga = null;
            if (GoogleGAObj != null)
            {
                ga = GoogleGAObj.GetComponent<GoogleAnalyticsV3>();
            }

            return ga;
        }

        GAResultEnum Init_GoogleCISGA()
        {
            GASDKInfo info = this.GetSDKByName("GoogleCISGA");
            if (info != null && info.IsActive)
            {
                CopyGooglyGAConfig(info);
            }

            return GAResultEnum.Ok;
        }

        void StartSession_GoogleCISGA()
        {
            GoogleAnalyticsV3 ga = GetV3Script();
            GASDKInfo info = this.GetSDKByName("GoogleCISGA");
            if (ga != null && info != null && info.IsActive)
            {
                Debug.Log(ga.androidTrackingCode);
                ga.StartSession();
            }
        }
        void EndSession_GoogleCISGA()
        {
            GoogleAnalyticsV3 ga = GetV3Script();
            GASDKInfo info = this.GetSDKByName("GoogleCISGA");
            if (ga != null && info != null && info.IsActive)
            {
                ga.StopSession();
            }
        }
        void LogEvent_GoogleCISGA(string eventName)
        {
            GoogleAnalyticsV3 ga = GetV3Script();
            GASDKInfo info = this.GetSDKByName("GoogleCISGA");
            if (ga != null && info != null && info.IsActive)
            {
                ga.LogEvent(eventName, eventName, " ", 0);
            }
        }
        void LogEventWithData_GoogleCISGA(string eventName, AMDictionary parameters)
        {
            GoogleAnalyticsV3 ga = GetV3Script();
            GASDKInfo info = this.GetSDKByName("GoogleCISGA");
            if (ga != null && info != null && info.IsActive)
            {
                string action = eventName;
                string label = string.Empty;
                long value = 0;

                if (parameters != null)
                {
                    Dictionary<string, string> stringParameters = parameters.GetStringDicCopy();

                    foreach (var key in stringParameters.Keys)
                    {
                        if (key == "eventAction")
                        {
                            action = stringParameters[key];
                        }
                        else if (key == "eventLabel")
                        {
                            label = stringParameters[key];
                        }
                        else if (key == "value")
                        {
                            value = long.Parse(stringParameters[key]);
                        }
                    }

                    if (label == string.Empty)
                    {
                        label = JsonConvert.SerializeObject(stringParameters);
                    }
                }

                ga.LogEvent(eventName, action, label.ToString(), value);
            }
        }

        void LogTransaction_GoogleCISGA(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode, float paygrid = 0.0f)
        {
            GASDKInfo info = GetSDKByName("GoogleCISGA");

            GoogleAnalyticsV3 ga = GetV3Script();
            if (ga != null && info != null && info.IsActive)
            {
                ga.LogTransaction(transID, affiliation, revenue, tax, shipping,
                    currencyCode);
            }
        }

        void LogException_GoogleCISGA(string exceptionDescription, bool isFatal)
        {
            GoogleAnalyticsV3 ga = GetV3Script();
            GASDKInfo info = this.GetSDKByName("GoogleCISGA");
            if (ga != null && info != null && info.IsActive)
            {
                ga.LogException(exceptionDescription, isFatal);
            }
        }

        void LogUserData_GoogleCISGA(int age, string gender = "", string userId = "", string version = "")
        {
            GoogleAnalyticsV3 ga = GetV3Script();
            GASDKInfo info = this.GetSDKByName("GoogleCISGA");
            if (ga != null && info != null && info.IsActive)
            {
                //Is deprecated, use automatic reporting instead
            }
        }
        #endregion GoogleCISGA

        #region Logger

        List<PELTARO_LoggerBase> loglist = new List<PELTARO_LoggerBase>();
        PELTARO_LoggerBase currentLogger;
        ParseInstance parseInstance;
        ParseInstanceCollection acquireCollection;
        string version = string.Empty;
        string deviceType = " ";

        string cachekey = "PELTARO_Logger_Cache";

        void LoadLoggerCache()
        {
            if (PlayerPrefs.HasKey(cachekey))
            {
                this.loglist = JsonConvert.DeserializeObject<List<PELTARO_LoggerBase>>(
                    PlayerPrefs.GetString(cachekey),
                    new JsonSerializerSettings
                    {
                        TypeNameHandling = TypeNameHandling.All
                    });
            }
        }

        void SaveLoggerCache()
        {
            if (this.loglist == null || this.loglist.Count == 0)
            {
                PlayerPrefs.DeleteKey(this.cachekey);
            }
            else
            {
                PlayerPrefs.SetString(this.cachekey, JsonConvert.SerializeObject(
                    this.loglist,
                    Formatting.None,
                    new JsonSerializerSettings
                    {
                        TypeNameHandling = TypeNameHandling.All
                    }));
            }
        }

        void Update_LoggerCISGA()
        {
            if (parseInstance != null && !parseInstance.isDone)
            {
                return;
            }

            if (parseInstance != null && parseInstance.isDone)
            {
                if (currentLogger != null)
                {
                    loglist.Remove(currentLogger);
                    Debug.Log("New log: " + parseInstance.objectId + " added!");
                }

                parseInstance = null;
                currentLogger = null;

                SaveLoggerCache();
            }

            if (parseInstance == null && currentLogger == null && loglist.Count > 0)
            {
                currentLogger = loglist[0];
                var type = currentLogger.GetType();

                var name = type.ToString();
                name = name.Replace("PELTARO.", string.Empty);
                ParseClass logClass = new ParseClass(@"/classes/" + name);
                var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                if (fields != null && fields.Length > 0)
                {
                    parseInstance = logClass.New();

                    foreach (var field in fields)
                    {
                        if (field.FieldType == typeof(float))
                        {
                            parseInstance.Set(field.Name, (float)field.GetValue(currentLogger));
                        }
                        else if (field.FieldType == typeof(DateTime))
                        {
                            parseInstance.Set(field.Name, (((DateTime)field.GetValue(currentLogger)).ToString("yyyy-MM-ddTHH:mm:ss.fffZ")));
                        }
                        else
                        {
                            parseInstance.Set(field.Name, field.GetValue(currentLogger).ToString());
                        }
                    }

                    parseInstance.Create(null);
                }
            }
        }

        GAResultEnum Init_LoggerCISGA()
        {
            GASDKInfo info = this.GetSDKByName("LoggerCISGA");
            if (info != null && info.IsActive)
            {
                GenerateUniParseConfig(info);
            }

            deviceType = SystemInfo.deviceModel;
            this.LoadLoggerCache();
            return GAResultEnum.Ok;
        }

        void Log(PELTARO_Logger logger)
        {
            GASDKInfo info = this.GetSDKByName("LoggerCISGA");
            if (info != null && info.IsActive)
            {
                this.loglist.Add(logger);
            }
        }

        void Log(string content)
        {
            GASDKInfo info = this.GetSDKByName("LoggerCISGA");
            if (info != null && info.IsActive)
            {
                PELTARO_Logger logger = new PELTARO_Logger();
                logger.userId = userId;
                logger.timeStamp = System.DateTime.UtcNow;
                logger.content = content;
                logger.version = version;
                logger.fps = 1.0f / Time.deltaTime;
                logger.deviceType = deviceType;
                Log(logger);
            }
        }

        void TransactionLog(float paygrid, string content)
        {
            GASDKInfo info = this.GetSDKByName("LoggerCISGA");
            if (info != null && info.IsActive)
            {
                PELTARO_LoggerTransaction logger = new PELTARO_LoggerTransaction();
                logger.userId = userId;
                logger.timeStamp = System.DateTime.UtcNow;
                logger.content = content;
                logger.version = version;
                logger.fps = 1.0f / Time.deltaTime;
                logger.deviceType = deviceType;
                logger.paygrid = paygrid;
                Log(logger);
            }
        }

        //Logger Analytics methods
        void StartSession_LoggerCISGA()
        {
        }
        void EndSession_LoggerCISGA()
        {
        }
        void LogEvent_LoggerCISGA(string eventName)
        {
            LogEventWithData_LoggerCISGA(eventName, null);
        }
        void LogEventWithData_LoggerCISGA(string eventName, AMDictionary parameters)
        {
            GASDKInfo info = this.GetSDKByName("LoggerCISGA");
            if (info != null && info.IsActive)
            {
                Dictionary<string, object> logEvent = new Dictionary<string, object>();
                logEvent.Add("eventName", eventName);
                if (parameters != null)
                {
                    logEvent.Add("parameters", parameters.GetDicCopy());
                }
                else
                {
                    logEvent.Add("parameters", null);
                }

                Log(JsonConvert.SerializeObject(logEvent));
            }
        }

        void LogTransaction_LoggerCISGA(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode, float paygrid = 0.0f)
        {
            GASDKInfo info = this.GetSDKByName("LoggerCISGA");
            if (info != null && info.IsActive)
            {
                AMDictionary parameters = new AMDictionary();
                parameters.Add("transID", transID);
                parameters.Add("affiliation", affiliation);
                parameters.Add("revenue", revenue);
                parameters.Add("tax", tax);
                parameters.Add("shipping", shipping);
                parameters.Add("currencyCode", currencyCode);

                Dictionary<string, object> logEvent = new Dictionary<string, object>();
                logEvent.Add("eventName", "PELTAROLoggerTransaction");
                logEvent.Add("parameters", parameters.GetDicCopy());

                TransactionLog(paygrid, JsonConvert.SerializeObject(logEvent));
            }
        }

        void LogException_LoggerCISGA(string exceptionDescription, bool isFatal)
        {
            GASDKInfo info = this.GetSDKByName("LoggerCISGA");
            if (info != null && info.IsActive)
            {
                AMDictionary parameters = new AMDictionary();
                parameters.Add("exceptionDescription", exceptionDescription);
                parameters.Add("isFatal", isFatal.ToString());
                Dictionary<string, object> logEvent = new Dictionary<string, object>();
                logEvent.Add("eventName", "PELTAROLoggerException");
                logEvent.Add("parameters", parameters.GetDicCopy());

                Log(JsonConvert.SerializeObject(logEvent));
            }
        }

        void LogUserData_LoggerCISGA(int age, string gender = "", string userId = "", string version = "")
        {
            this.userId = userId;
            this.version = version;
        }
        #endregion Logger
    }


    [Serializable]
    public class GASDKInfo
    {
        public GASDKInfo(GASDKEnum sdkenum, bool active = true)
        {
            this.Name = sdkenum.ToString();
            this.DefineSymbol = "Define_" + this.Name;
            this.IsActive = active;
        }

        public string Name { get; private set; }
        public string DefineSymbol { get; private set; }
        public bool IsActive = false;
    }

    [Serializable]
    public class LoggerCISGA : GASDKInfo
    {
        public LoggerCISGA()
            : base(GASDKEnum.LoggerCISGA, true)
        {

        }

        public CloudConfigEnum ServiceName;
        public string key;
        public string id;
    }

    [Serializable]
    public class FlurryCISGA : GASDKInfo
    {
        public string AppKey = string.Empty;
        public bool CrashReport = false;


        public FlurryCISGA()
            : base(GASDKEnum.FlurryCISGA, true)
        {

        }
    }
}
