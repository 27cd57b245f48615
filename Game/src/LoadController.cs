/*
 * Runs the loading screen that carries the game from startup to its first module. On a first run
 * it reads the app config, picks a language, unpacks bundled data if needed and shows Login. Later
 * runs compare a remote file list with local files by MD5, download changed files once PreNotice
 * raises DownLoad, then load the script library and every language and xml bundle into XmlModel
 * while the progress bar advances. Config.IsInitGame and Config.IsCheckHot decide where Start
 * enters this chain. The chain ends when GlobalModel finishes initializing data and City or
 * BigMapGuide opens.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

public class LoadController : Controller
{
    private UILabel mLbTips;
    private UILabel mLbState;
    private UILabel mLbDot;
    private UILabel mLbPercent;
    private UIProgressBar mProgressBar;
    /// <summary>
    /// LoadingAnimation picks an entry with mDotCount modulo the seven entries, so the dots grow
    /// from none to six and then start over.
    /// </summary>
    private readonly string[] STRLOAD = new string[] { string.Empty, ".", "..", "...", "....", ".....", "......" };
    /// <summary>
    /// Divisor for download progress. It starts at 1 so it is never zero before OnDownLoad replaces
    /// it with the number of files to fetch.
    /// </summary>
    private int mMaxFileCount = 1;

    private XmlModel mXmlModel;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// Maps each remote download URL (the path plus its MD5 suffix) to the local file it
    /// overwrites. CheckUpdateFile fills it and OnUpdateResource reads it.
    /// </summary>
    private Dictionary<string, string> mNeedUpdateFile;
    private PreNoticeModel mPreNoticeModel;

    private int mDotCount;
    private int mCurFileCount;
    /// <summary>
    /// Set when a download fails and the user accepts the retry, so the next CheckUpdateFile goes
    /// straight to downloading instead of prompting again.
    /// </summary>
    private bool mIsReconnect;

    /// <summary>
    /// Config flags outlive this screen. The first run initializes, a run after init but before the
    /// hot check does the version check, and later runs go straight to data initialization.
    /// </summary>
    protected override void Start()
    {
        AudioManager.GetInstance().PlayMusic("login", true, true);

        mLbTips = UnityHelper.GetLabel(transform, "lbTips");
        mLbState = UnityHelper.GetLabel(transform, "lbState");
        mLbDot = UnityHelper.GetLabel(mLbState.transform, "lbDot");
        mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "ProgressBar");
        mLbPercent = UnityHelper.GetLabel(mProgressBar.transform, "Label");

        mXmlModel = ModelManager.GetModel<XmlModel>();
        mPreNoticeModel = ModelManager.GetModel<PreNoticeModel>();
        LoginModel mLoginModel = ModelManager.GetModel<LoginModel>();
        mNeedUpdateFile = new Dictionary<string, string>();

        if (!Config.IsInitGame)
        {
            InitGame();
        }else if (!Config.IsCheckHot)
        {
            CheckVersion();
        }
        else
        {
            OnLoadXmlComplete();
        }
        base.Start();
    }

    /// <summary>
    /// Detaches the DownLoad observer in case PreNotice was shown but never raised it.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mPreNoticeModel != null)
        {
            mPreNoticeModel.RemoveObserver("DownLoad", OnDownLoad);
        }
        UpdateManager.GetInstance().RemoveTimerHandler(LoadingAnimation);
        base.OnDestroy();
    }

    /// <summary>
    /// 初始化游戏
    /// </summary>
    private void InitGame()
    {
        // The state text is literal English here; the language xml is only added to XmlModel
        // later, in ReadyShowLogin.
        SetStateText("Initialize the game");

        // When language switching is allowed, a saved language is kept only if it is non-empty and
        // XmlLanguage knows it; otherwise, or when none is saved, it comes from the system
        // language. When switching is not allowed, Config.Language is left as it is.
        if (Config.canChangeLanguage)
        {
            if (PlayerPrefs.HasKey("Language"))
            {
                Config.Language = PlayerPrefs.GetString("Language");
                bool isHas = XmlLanguage.IsHasThisLanguage(Config.Language);
                if (Config.Language == string.Empty || !isHas)
                {
                    SetLanguage();
                }
            }
            else
            {
                SetLanguage();
            }
        }
         
        StartCoroutine(CheckGameVersion());
    }

    /// <summary>
    ///  设置语言
    /// </summary>
    private void SetLanguage()
    {
        // Maps the system language enum name, such as English, through SwitchLanguage and saves
        // the result immediately, so InitGame reads it back on the next launch.
        Config.Language = XmlLanguage.SwitchLanguage(Application.systemLanguage.ToString());
        PlayerPrefs.SetString("Language", Config.Language);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 检查游戏版本号
    /// </summary>
    private IEnumerator CheckGameVersion()
    {
        // On failure, the alert's callback restarts this coroutine, so initialization waits until
        // the config loads.
        WWW www = new WWW(AssetURI.configXmlPath);
        Logger.Log("CheckAppVersion:" + www.url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Logger.Log("Error: " + www.error);
            Alert Atl = Alert.Show("Loading config failure!", string.Empty, 1, null, delegate
            {
                StartCoroutine(CheckGameVersion());
            });
            Atl.LabelYes = "OK";
        }
        else
        {
            MemoryStream stream = new MemoryStream(new UTF8Encoding().GetBytes(www.text));
            XmlTextReader reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
            // Every element named data overwrites the Config values, so if the file holds several,
            // the last one wins.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "data")
                    {
                        Config.AppID = reader.GetAttribute("appid");
                        Config.Version = reader.GetAttribute("version");
                        Config.Channel = reader.GetAttribute("channel");
                        Config.Platform = reader.GetAttribute("platform");
                        if (reader.GetAttribute("hot") != null)
                        {
                            // A hot version already saved under the key for this app version takes
                            // precedence, and the hot attribute is only the default. For version
                            // 1.2 with hot=5 and nothing saved, HotVersion becomes 5, and
                            // OnLoadAsset later stores it under Ver1.2.
                            Config.HotVersion = PlayerPrefs.GetInt("Ver" + Config.Version, int.Parse(reader.GetAttribute("hot")));
                        }
                        else
                        {
                            Config.HotVersion = PlayerPrefs.GetInt("Ver" + Config.Version, 1);
                        }
                    }
                }
            }
            // IsInitGame is set before the language bundle is read, so a later Start goes to
            // CheckVersion instead.
            Config.IsInitGame = true;
            StartCoroutine(ReadyShowLogin());
        }
        www.Dispose();
    }

    private IEnumerator ReadyShowLogin()
    {
        string XmlName = "XmlLanguage";
        // The common language bundle shows whether local data exists. When it is missing, data.zip
        // from streaming assets is unpacked into the local asset path first. If the zip cannot be
        // read, CheckAssetPath is started; an unpack exception is only logged.
        var path = AssetURI.localAssetPath + "language/" + Config.Language + "/slg_common";

        if (!File.Exists(path))
        {
            WWW wwww = new WWW(AssetURI.streamingAssetsPath + "data.zip");
            Logger.Log("加载压缩包:" + wwww.url);
            yield return wwww;

            if (!string.IsNullOrEmpty(wwww.error))
            {
                Logger.Log("加载失败<" + wwww.url + ">:" + wwww.error);
                StartCoroutine(CheckAssetPath());
            }
            else
            {
                try
                {
                    Logger.Log("解压缩包:" + AssetURI.localAssetPath);
                    MemoryStream zipStream = new MemoryStream(wwww.bytes, false);
                    Zip.UnZipDirectory(zipStream, AssetURI.localAssetPath, 2048);
                    zipStream.Close();
                }
                catch (Exception e)
                {
                    Logger.Log("解压失败:" + e.Message);
                }
            }
            wwww.Dispose();
        }

        // On success, the slg_common text is parsed as XmlLanguage records into XmlModel, so
        // language lookups work, and the Login module is shown. On failure, the channel config is
        // fetched and the version check follows.
        WWW www = new WWW("file://" + path);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Logger.Log("加载失败<" + www.url + ">:" + www.error);
            StartCoroutine(CheckAssetPath());
        }
        else
        {
            TextAsset text = www.assetBundle.LoadAsset<TextAsset>("slg_common");
            Logger.Log("正在加载:" + www.url);
            Dictionary<string, object> dict = ReadXml(text.text, XmlName);
            if (dict != null)
            {
                mXmlModel.AddXml(XmlName, dict);
            }
            www.assetBundle.Unload(true);
            ModuleManager.Show("Login", false);
        }
        www.Dispose();
    }

    /// <summary>
    /// 检查资源服务器
    /// </summary>
    private IEnumerator CheckAssetPath()
    {
        // The dataset element supplies the asset server path and the log flag, which is on only
        // when log is "1". The version check then starts, and a failed fetch offers a retry of
        // this coroutine.
        WWW www = new WWW(AssetURI.channelXmlPath);
        Logger.Log("CheckChannel:" + www.url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Logger.Log("Error: " + www.error);
            Alert Atl = Alert.Show("Loading channel failure!", string.Empty, 1, null, delegate
            {
                StartCoroutine(CheckAssetPath());
            });
            Atl.LabelYes = "OK";
        }
        else
        {
            MemoryStream stream = new MemoryStream(new UTF8Encoding().GetBytes(www.text));
            XmlTextReader reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "dataset")
                    {
                        Config.AssetPath = reader.GetAttribute("datapath");
                        Config.IsLog = reader.GetAttribute("log") == "1";
                    }
                }
            }
            CheckVersion();
        }
        www.Dispose();
    }

    /// <summary>
    /// 检查版本更新
    /// </summary>
    private void CheckVersion()
    {
        SetStateText("Check the version");
        StartCoroutine(CheckUpdateFile());
    }

    private IEnumerator CheckUpdateFile()
    {
        // The total size and file list are reset, so a retry or reconnect rebuilds them from
        // scratch.
        Config.FileSize = 0;
        mNeedUpdateFile.Clear();

        string localPath = AssetURI.localAssetPath;
        string remotePath = AssetURI.remoteAssetPath.ToLower();

        WWW www = new WWW(remotePath + AssetURI.versionFilePath);
        Logger.Log("检查更新:" + www.url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Logger.Log("检查失败<" + www.url + ">:" + www.error);
            Alert Atl = Alert.Show("Check version failure!", string.Empty, 1, null, delegate
            {
                StartCoroutine(CheckUpdateFile());
            });
            yield break;
        }
        if (!Directory.Exists(localPath)) Directory.CreateDirectory(localPath);

        // version.txt holds one line per file in the form path|md5|size, split on newlines; empty
        // lines are skipped.
        string filesText = www.assetBundle.LoadAsset<TextAsset>("version.txt").ToString();
        string[] files = filesText.Split('\n');
        www.assetBundle.Unload(true);
        www.Dispose();

        string xmlindex = "xml/";
        string langindex = "language/";
        for (int i = 0; i < files.Length; i++)
        {
            if (string.IsNullOrEmpty(files[i])) continue;
            string[] keyValue = files[i].Trim().Split('|');
            string file = keyValue[0];
            // A path containing xml/ or language/ is kept only if it contains the current language
            // folder or /config. For language cn, xml/cn/item and xml/config are kept, while
            // xml/en/item is skipped; other paths are always kept.
            if (file.IndexOf("/config") <= -1 && ((file.IndexOf(xmlindex) > -1 || file.IndexOf(langindex) > -1) && file.IndexOf(Config.Language + "/") <= -1)) continue;
            string localfile = localPath + file;
            // A path that resolves outside the local asset folder, for example through ../, is
            // logged and ignored.
            if (!IsInsideFolder(localPath, localfile))
            {
                Logger.Log("忽略文件:" + file);
                continue;
            }
            string path = Path.GetDirectoryName(localfile);

            if (!Directory.Exists(path)) Directory.CreateDirectory(path);

            // The remote name is the path with its MD5 appended, such as xml/cn/item.<md5>, while
            // the local name has no suffix.
            string remotefile = remotePath + file + "." + keyValue[1];
            bool needUpdate = !File.Exists(localfile);

            // An existing file is fetched again only if its MD5 differs from the listed one. The
            // old copy is deleted now, so an interrupted download leaves it missing and the next
            // check lists it again.
            if (!needUpdate)
            {
                string remoteMd5 = keyValue[1].Trim();
                string localMd5 = MD5.PathFile(localfile);
                needUpdate = !remoteMd5.Equals(localMd5);
                if (needUpdate) File.Delete(localfile);
            }

            if (needUpdate)
            {
                mNeedUpdateFile.Add(remotefile, localfile);
                // Sum of the listed sizes of the files to fetch. A non-zero total is what leads to
                // the PreNotice prompt.
                Config.FileSize += uint.Parse(keyValue[2]);
            }
        }

        // After a failed download, the retry skips the prompt and downloads at once. PreNotice is
        // shown at most once, guarded by IsShowPreNotice, and its DownLoad notification starts the
        // download. With nothing to update, loading continues directly.
        if (mIsReconnect)
        {
            mIsReconnect = false;
            StartCoroutine(OnUpdateResource());
        }
        else if (Config.FileSize > 0)
        {
            if (!Config.IsShowPreNotice)
            {
                Config.IsShowPreNotice = true;
                ModuleManager.Show("PreNotice");
                mPreNoticeModel.AddObserver("DownLoad", OnDownLoad);
            }
        }
        else
        {
            OnLoadAsset();
        }
    }

    /// <summary>
    /// Both paths are normalized with GetFullPath and compared by ordinal prefix. The root gets a
    /// trailing separator so that /data/assets2 does not count as inside /data/assets, and an empty
    /// base means the current directory.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string file)
    {
        string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }
        string full = Path.GetFullPath(file);
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    /// <summary>
    /// Removes itself first, so a second DownLoad notification cannot start a second download, then
    /// resets the counter and takes the file count as the divisor.
    /// </summary>
    private void OnDownLoad(object data)
    {
        mPreNoticeModel.RemoveObserver("DownLoad", OnDownLoad);
        SetStateText("Downloading");
        mCurFileCount = 0;
        mMaxFileCount = mNeedUpdateFile.Count;
        mProgressBar.gameObject.SetActive(true);

        StartCoroutine(OnUpdateResource());
    }

    /// <summary>
    ///  更新游戏资源
    /// </summary>
    private IEnumerator OnUpdateResource()
    {
        // Files are downloaded in dictionary order and each one's bytes overwrite the local path.
        // Progress is set before the counter increments, so with 4 files the bar shows 0, 0.25,
        // 0.5 and 0.75. On failure, the retry reruns the check, which uses MD5s to skip files
        // already written.
        WWW www = null;

        foreach (KeyValuePair<string, string> file in mNeedUpdateFile)
        {
            www = new WWW(file.Key);
            Logger.Log("正在更新:" + www.url);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Logger.Log("更新失败<" + www.url + ">:" + www.error);
                Alert Atl = Alert.Show("Download file failure!", string.Empty, 1, null, delegate
                {
                    mIsReconnect = true;
                    StartCoroutine(CheckUpdateFile());
                });
                yield break;
            }
            Logger.Log("path: " + file.Value);
            File.WriteAllBytes(file.Value, www.bytes);
            RefreshProgress(mCurFileCount / (float)mMaxFileCount, string.Empty);

            mCurFileCount++;
            www.assetBundle.Unload(true);
            www.Dispose();
        }
        Config.FileSize = 0;
        yield return new WaitForEndOfFrame();
        OnLoadAsset();
    }

    /// <summary>
    /// 加载本地储存文件
    /// </summary>
    private void OnLoadAsset()
    {
        // The hot version is stored only once every file is current, and CheckGameVersion reads it
        // back as the preferred value for this app version.
        PlayerPrefs.SetInt("Ver" + Config.Version, Config.HotVersion);
        PlayerPrefs.Save();
        SetTipsText();

        mProgressBar.gameObject.SetActive(false);

        StartCoroutine(OnLoadLSharp());
    }

    /// <summary>
    /// 读取配置文件
    /// </summary>
    private void LoadXml()
    {
        StartCoroutine(LoadRemoteXml());
    }

    /// <summary>
    /// Marks the hot check done, so a later Start goes straight to OnLoadXmlComplete. If IsCreate
    /// is set and the player is not logged in, Login is shown; otherwise data initialization begins
    /// and unused assets are released.
    /// </summary>
    private void OnLoadAssetFinish()
    {
        Config.IsCheckHot = true;
        if (Config.IsCreate && !Config.IsLogined)
        {
            ModuleManager.Show("Login", false);
        }
        else
        {
            OnLoadXmlComplete();
            AssetManager.UnloadUnsed();
        }
    }

    /// <summary>
    /// 加载本地LSharp脚本库
    /// </summary>
    private IEnumerator OnLoadLSharp()
    {
        // The extension is stripped and the result lowercased, giving library/slglibrary under the
        // local asset path. The asset inside the bundle is named slglibrary, and a load failure is
        // only logged before XML loading continues.
        var path = AssetURI.localAssetPath + "Library/slglibrary.bytes".Remove("Library/slglibrary.bytes".LastIndexOf('.')).ToLower();;
        WWW www = new WWW("file://" + path);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Logger.Log("加载失败<" + www.url + ">:" + www.error);
        }
        else
        {
            TextAsset dll = www.assetBundle.LoadAsset<TextAsset>(Path.GetFileName(path));
            Logger.Log("正在加载:" + www.url);
            ScriptManager.Instance.LoadLSharp(dll);
            www.assetBundle.Unload(true);
        }
        www.Dispose();

        LoadXml();
    }

    /// <summary>
    /// 加载本地xml配置文件
    /// </summary>
    private IEnumerator LoadRemoteXml(bool isLanguage = true)
    {
        // Runs twice, first for language/ and then, started from its own end, for xml/. Each
        // folder's config bundle maps file names to the type names that ReadXml instantiates.
        string path = "file://" + AssetURI.localAssetPath + (isLanguage ? "language/" : "xml/");
        WWW www = new WWW(path + "config");
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Logger.Log("加载失败<" + www.url + ">:" + www.error);
            www.Dispose();
            Alert Atl = Alert.Show("Loading config failure!", string.Empty, 1, null, delegate
            {
                StartCoroutine(LoadRemoteXml(isLanguage));
            });
            Atl.LabelYes = "OK";
        }
        else
        {
            TextAsset text = www.assetBundle.LoadAsset<TextAsset>("config");
            Logger.Log("正在加载:" + www.url);
            ByteReader reader = new ByteReader(text);
            www.assetBundle.Unload(true);
            www.Dispose();

            Dictionary<string, string> config = reader.ReadDictionary();
            int count = 0;
            mProgressBar.gameObject.SetActive(true);
            RefreshProgress(0, "Loading: ", "P0");

            foreach (var pair in config)
            {
                // Each entry is fetched from the current language's subfolder under a lowercased
                // name.
                string classURI = path + (Config.Language + "/" + pair.Key).ToLower();
                www = new WWW(classURI);
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    Logger.Log("加载失败<" + www.url + ">:" + www.error);
                }
                else
                {
                    text = www.assetBundle.LoadAsset<TextAsset>(pair.Key.ToLower());
                    Logger.Log("正在加载:" + www.url);
                    // A parse failure skips only that entry, and the remaining entries still load.
                    try
                    {
                        Dictionary<string, object> dict = ReadXml(text.text, pair.Value);
                        mXmlModel.AddXml(pair.Value, dict);
                    }
                    catch (System.Exception e)
                    {
                        Logger.Log("加载失败<" + www.url + ">:" + e.Message);
                    }
                    www.assetBundle.Unload(true);
                }
                www.Dispose();
                // Language files fill the first 18% of the bar and xml files the remaining 82%.
                // With 10 xml entries, the 5th gives 0.5 × 0.82 + 0.18 = 0.59.
                if (isLanguage)
                {
                    RefreshProgress(++count / (float)config.Count * 0.18f, "Loading: ", "P0");
                }
                else
                {
                    RefreshProgress(++count / (float)config.Count * 0.82f + 0.18f, "Loading: ", "P0");
                }
            }
            if (isLanguage)
            {
                StartCoroutine(LoadRemoteXml(false));
            }
            else
            {
                OnLoadAssetFinish();
            }
        }
    }

    /// <summary>
    /// Turns each data element into an instance of the type named by name and keys it by the
    /// attribute of the first public field GetFields returns. A later element with the same key
    /// replaces the earlier one. Scalar attributes are converted with TypeHelper.ChangeType, and a
    /// failed conversion is logged and leaves the default. An empty first attribute skips the
    /// element, and missing later strings become empty.
    /// </summary>
    private Dictionary<string, object> ReadXml(string text, string name)
    {
        System.Type type = System.Type.GetType(name);
        MemoryStream stream = new MemoryStream(new UTF8Encoding().GetBytes(text));
        XmlTextReader reader = new XmlTextReader(stream);
        reader.XmlResolver = null;
        Dictionary<string, object> dict = new Dictionary<string, object>();
        var fields = type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == "data")
                {
                    var value = Activator.CreateInstance(type);
                    string key = string.Empty;
                    int index = 0;
                    foreach (var field in fields)
                    {
                        Type fieldType = field.FieldType;
                        if (!fieldType.IsArray)
                        {
                            string attr = reader.GetAttribute(field.Name);
                            if (attr != null && attr != string.Empty)
                            {
                                try
                                {
                                    var fieldValue = TypeHelper.ChangeType(attr, fieldType);
                                    field.SetValue(value, fieldValue);
                                }
                                catch
                                {
                                    Logger.Log("Set Value Failed!!  Type:" + type.Name + "  Name:" + field.Name);
                                }
                                if (index == 0) key = attr;
                            }
                            else
                            {
                                if (index == 0) break;
                                if (fieldType.Name == "String") field.SetValue(value, string.Empty);
                            }
                        }
                        else
                        {
                            // Array fields must already be allocated by the type. For an int[]
                            // field cost of length 3, attributes cost1 to cost3 fill it and
                            // missing ones keep their values, while string[] slots take the
                            // attribute or null.
                            var arrayValue = field.GetValue(value);
                            if (arrayValue is int[])
                            {
                                int[] array = (int[])arrayValue;
                                for (int i = 1; i <= array.Length; i++)
                                {
                                    string attr = reader.GetAttribute(field.Name + i);
                                    if (attr != null && attr != string.Empty)
                                    {
                                        array[i - 1] = int.Parse(attr);
                                    }
                                }
                            }
                            else if (arrayValue is string[])
                            {
                                string[] array = (string[])arrayValue;
                                for (int i = 1; i <= array.Length; i++)
                                {
                                    array[i - 1] = reader.GetAttribute(field.Name + i);
                                }
                            }
                        }
                        index++;
                    }
                    if (key != string.Empty) dict[key] = value;
                }
            }
        }
        reader.Close();
        return dict;
    }

    /// <summary>
    /// The label shows the bar's own value as a percentage: P1 gives one decimal, as in 59.3%, and
    /// P0 gives none.
    /// </summary>
    private void RefreshProgress(float ratio, string text, string format = "P1")
    {
        mProgressBar.value = ratio;
        mLbPercent.text = text + mProgressBar.value.ToString(format);
    }

    /// <summary>
    /// The Complete observer is removed in OnLoadDataComplete, so the completion is handled once.
    /// </summary>
    private void OnLoadXmlComplete()
    {
        SetTipsText();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("Complete", OnLoadDataComplete);
        mGlobalModel.DoInitializeData();
    }

    private void OnLoadDataComplete(object data)
    {
        mGlobalModel.RemoveObserver("Complete", OnLoadDataComplete);
        OnLoadModuleComplete();
    }

    private void SetStateText(string text)
    {
        mLbTips.gameObject.SetActive(false);
        mLbState.gameObject.SetActive(true);
        mLbState.text = text;
        LoadingAnimation();
    }

    /// <summary>
    /// Reschedules itself every 0.3 s on the state label's object, advancing the dots each time.
    /// </summary>
    private void LoadingAnimation()
    {
        int index = mDotCount % STRLOAD.Length;
        mLbDot.text = STRLOAD[index];
        mDotCount++;
        UIDelayCall.Begin(mLbState.gameObject, 0.3f, LoadingAnimation);
    }

    /// <summary>
    /// Switches from the state label to the tips label and shows a random load_tips entry, falling
    /// back to loading... when it is missing. It then reschedules itself every 3 s.
    /// </summary>
    private void SetTipsText()
    {
        mLbState.gameObject.SetActive(false);
        mLbTips.gameObject.SetActive(true);
        string tips = XmlModel.GetLanguage("load_tips" + NGUITools.RandomRange(1, 7));
        if (string.IsNullOrEmpty(tips)) tips = "loading...";
        mLbTips.text = tips;
        UIDelayCall.Begin(gameObject, 3.0f, SetTipsText);
    }

    /// <summary>
    /// Inside the CloudAlert callback, a player with is_newer 0 at step_point 1 gets BigMapGuide
    /// and everyone else gets City. The module is added as a popup only if its prefab loads, and
    /// this loading screen is hidden either way.
    /// </summary>
    private void OnLoadModuleComplete()
    {
        CloudAlert.Show(() =>
        {
            string name = "City";
            if (mGlobalModel.User.is_newer == 0 && mGlobalModel.User.step_point == 1)
            {
                name = "BigMapGuide";
            }

            GameObject go = AssetManager.LoadModulePrefab(name);
            if (go != null)
            {
                GameObject city = GameObject.Instantiate(go) as GameObject;
                city.name = name;
                PopupManager.AddPopup(city, false);
            }
            ModuleManager.Hide(gameObject);
        }, false, null, 0.7f);
    }
}
