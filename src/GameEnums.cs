/// <summary>
/// Callback signatures for file downloads and loads, and enums for game state, products, music and
/// sounds; Noof is 1 in products and 2 in sounds.
/// </summary>
public delegate void DownloadCallback(string file, bool success);

public delegate void LoadCallback(string file, bool success);

public enum EGameState
{
    Invalid,
    Loading,
    Title,
    Ingame,
    LevelEnd,
    Shop,
    DramemexGames
}

public enum EIAPProducts
{
    Invalid = -1,
    NoAds,
    Noof
}

public enum EMusic
{
    None,
    TitleMusic,
    IngameMusic,
    StartupMusic
}

public enum ESound
{
    Click,
    CollectToken,
    Noof
}
