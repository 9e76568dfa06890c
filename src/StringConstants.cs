/// <summary>
/// Only named by using C = StringConstants.
/// </summary>
public static class StringConstants
{
}
