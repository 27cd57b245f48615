using UnityEngine;

/// <summary>
/// 资源路径: Resources paths of prefabs, textures and sounds, and the paths of the local and remote data.
/// </summary>
public class AssetURI
{
    /// <summary>
    /// 本地资源目录 (file system path, ends with '/')
    /// </summary>
    public static string localAssetPath
    {
        get { return Application.persistentDataPath + "/"; }
    }

    /// <summary>
    /// 包内资源目录 (a URL for WWW, ends with '/')
    /// </summary>
    public static string streamingAssetsPath
    {
        get { return "file://" + Application.streamingAssetsPath + "/"; }
    }

    /// <summary>
    /// 远程资源目录, from the channel list's datapath
    /// </summary>
    public static string remoteAssetPath
    {
        get { return Config.AssetPath; }
    }

    public static string configXmlPath
    {
        get { return streamingAssetsPath + "config.xml"; }
    }

    public static string channelXmlPath
    {
        get { return streamingAssetsPath + "channel.xml"; }
    }

    public static string versionFilePath
    {
        get { return "version"; }
    }

    public static string GetModulePath(string name)
    {
        return "Module/" + name;
    }

    public static string GetModulePath(string module, string name)
    {
        return "Module/" + module + "/" + name;
    }

    public static string GetControlPath(string name)
    {
        return "Control/" + name;
    }

    public static string GetAnimationPath(string folder, string name)
    {
        return "Animation/" + folder + "/" + name;
    }

    public static string GetAudioPath(string folder, string name)
    {
        return "Audio/" + folder + "/" + name;
    }

    public static string GetSpritePath(string folder, string name)
    {
        return "Texture/" + folder + "/" + name;
    }

    public static string GetBackgroundPath(string name)
    {
        return "Texture/Background/" + name;
    }

    public static string GetHeroBodyPath(string name)
    {
        return "Texture/HeroBody/" + name;
    }
}
