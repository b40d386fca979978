/// <summary>
/// The game's languages; the name is the localisation file (Resources/Localization/&lt;code&gt;.json).
/// </summary>
public enum LanguageCode
{
    EN,
    RU,
    ES,
    DE,
    KO,
    FR,
    JA,
    PT,
    ZH,
    IT,
    TH,
    NL
}
