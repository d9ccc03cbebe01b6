namespace Quavero.Mobile.Authentication
{
    /// <summary>
    /// Google sign-in client settings. Placeholders: the real client ids are not part of the
    /// source, and Google sign-in is not rebuilt here.
    /// </summary>
    public static class Constants
    {
        public const string GoogleLoginAndroidClientId = "android-client-id.apps.googleusercontent.example";
        public const string GoogleLoginAndroidRedirectUrl = "com.example.quavero:/oauth2redirect";
        public const string GoogleLoginIOSClientId = "ios-client-id.apps.googleusercontent.example";
        public const string GoogleLoginIOSRedirectUrl = "com.example.quavero.ios:/oauth2redirect";
    }
}
