/// <summary>
/// Holds APIResult, whose only named value is Success, equal to 0.
/// </summary>
public static class ConstDefaultValue
{
    public enum APIResult
    {
        Success = 0,
    }
}
