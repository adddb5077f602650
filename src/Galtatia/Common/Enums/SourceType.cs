namespace Galtatia.Common.Enums
{
    /// <summary>
    /// Where a registration is made, as the registration tracking counts it: the iOS app's native registration starts
    /// on its first step (RegistrationViewController; RegistrationStep2ViewController counts 2).
    /// </summary>
    public static class SourceType
    {
        public const int Ios = 1;
    }
}
