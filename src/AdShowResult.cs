/// <summary>
/// Failed covers an ad that was not had or not watched to the end.
/// </summary>
public enum AdShowResult
{
    Showed,
    Installed,
    Failed
}
