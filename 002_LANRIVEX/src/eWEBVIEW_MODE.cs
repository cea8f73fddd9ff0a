/// <summary>
/// Which page a web view dialog shows; it sets the URL, the title and the button.
/// </summary>
public enum eWEBVIEW_MODE
{
    None,
    Infomation,
    Help,
    Inquiry,
    ServiceAgreement,
    Legalissue,
    Arena,
    EventBanner,
    EventSchedule,
    Maintenance,
    TitleInformation,
    TitleContactform,
}
