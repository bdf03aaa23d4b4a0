/*
 * Integer keys for pieces of interface text, numbered from 0 to 30 without gaps, so a new key
 * takes 31 to stay unique. These are C# constants, so their values are compiled into the code that
 * uses them, and renumbering one changes which text that code refers to until it is rebuilt.
 */
namespace Assets.Scripts.Modules.RsLanguage {
public static class LanguageKey {
    public const int Language = 0;
    /// <summary>
    /// Ch and En here are 1 and 2, not the Language enum's 0 and 1.
    /// </summary>
    public const int Ch = 1;
    public const int En = 2;
    public const int DeviceManager = 3;
    public const int RgbaImage = 4;
    public const int RecordedData = 5;
    public const int StopRecordingData = 6;
    public const int PlayData = 7;
    public const int SingleFramePointCloud = 8;
    public const int SlamPointCloud = 9;
    public const int SetPointSize = 10;
    public const int PreviousFrame = 11;
    public const int NextFrame = 12;
    public const int Play = 13;
    public const int Pause = 14;
    public const int ExitPlay = 15;
    public const int OutputDirectory = 16;
    public const int RecordTopic = 17;
    public const int FileFormat = 18;
    public const int StartRecordingData = 19;
    public const int OpenDirectory = 20;
    public const int SelectTheMainFrameControlTopic = 21;
    public const int StartPlayingData = 22;
    public const int PleaseSelectTopic = 23;
    public const int PleaseSelectFilePath = 24;
    public const int PleaseSelectMainControlTopic = 25;
    public const int TheCurrentDeviceIsOffline = 26;
    public const int OperationTimedOut = 27;
    public const int LoadingData = 28;
    public const int CanNotOpenDeviceOnPlayingData = 29;
    public const int ReStart = 30;
}
}
