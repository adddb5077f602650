namespace Galtatia.Common.Enums
{
    /// <summary>
    /// Where a registration is made, as the registration tracking counts it: the one-screen registration of the iOS app
    /// is its first (and only) step.
    /// </summary>
    public static class SourceType
    {
        public const int Ios = 1;
    }
}
