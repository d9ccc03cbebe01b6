using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Quavero.Mobile.Droid.Renderers;
using Quavero.Mobile.Models;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.Views;
using Xamarin.Facebook.Login;
using Xamarin.Facebook.Login.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Xamarin.Forms.Button;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer (typeof (FacebookLoginButton), typeof (FacebookLoginButtonRenderer))]

namespace Quavero.Mobile.Droid.Renderers
{
    public class FacebookLoginButtonRenderer : ButtonRenderer
    {
        private LoginButton loginButton;

        public FacebookLoginButtonRenderer (Context context) : base(context)
        {
        }

        protected override void OnElementChanged (ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            // With UseWebLogin the default Forms button stays, and none of the native sign-in
            // wiring below happens.
            if (Element is FacebookLoginButton facebookLoginButton && facebookLoginButton.UseWebLogin)
            {
                return;
            }

            // The native LoginButton is created once per renderer and reused on later element
            // changes.
            if (loginButton is null)
            {
                loginButton = new LoginButton(Context);
                loginButton.SetPermissions("user_birthday", "public_profile", "email", "user_friends", "user_location", "user_gender");
                // Uses the installed Facebook app when it is present and falls back to a web
                // dialog otherwise.
                loginButton.LoginBehavior = LoginBehavior.NativeWithFallback;
                loginButton.SetBackgroundResource(Resource.Drawable.button_blue_gradient);
                loginButton.SetShadowLayer(2, 1, 1, Color.ParseColor("#000000"));
            }

            if (Element is FacebookLoginButton loginButtonElement && loginButton != null)
            {
                if (loginButtonElement.InvokeLoginCommand is null)
                {
                    // Lets shared code start sign-in by clicking the native button. A command that
                    // is already set is left alone.
                    loginButtonElement.InvokeLoginCommand = new RelayCommand( () => loginButton.PerformClick());
                }
            }

            if (!(Control is LoginButton))
            {
                SetNativeControl(loginButton);
            }

            // MainActivity receives the Facebook callback and forwards it through these delegates.
            // The renderer that assigned them last gets the result.
            if (Context is MainActivity mainActivity)
            {
                mainActivity.SetFacebookLoginResult = SetLoginResult;
                mainActivity.SetFacebookLoginError = SetLoginError;
            }

            LoginIfFacebookIsLogged();
        }

        private void SetLoginResult (string accessToken)
        {
            if (!(Element is FacebookLoginButton loginButton))
            {
                return;
            }

            // An empty token is reported through the error command instead of being treated as a
            // login.
            if (!string.IsNullOrEmpty(accessToken))
            {
                if(loginButton.AfterLoginCommand != null)
                {
                    loginButton.AfterLoginCommand.Execute(new LoginResult { ProviderAccessToken = accessToken, Provider = Enum.LoginProvider.Facebook });
                }
            }
            else
            {
                if (loginButton.HandleLoginErrorCommand != null)
                {
                    loginButton.HandleLoginErrorCommand.Execute(new Exception("AccessToken is empty"));
                }
            }
        }

        private void SetLoginError (Exception ex)
        {
            if (!(Element is FacebookLoginButton loginButton))
            {
                return;
            }

            if (loginButton.HandleLoginErrorCommand != null)
            {
                loginButton.HandleLoginErrorCommand.Execute(ex);
            }
        }

        /// <summary>
        /// If a Facebook token is already cached, sign-in completes at once without a tap.
        /// </summary>
        private void LoginIfFacebookIsLogged ()
        {
            if (IsLoggedIn())
            {
                if (!(Element is FacebookLoginButton loginButton))
                {
                    return;
                }

                var accessToken = Xamarin.Facebook.AccessToken.CurrentAccessToken.Token;

                if (!string.IsNullOrEmpty(accessToken))
                {
                    loginButton.AfterLoginCommand.Execute(new LoginResult{ ProviderAccessToken = accessToken, Provider = Enum.LoginProvider.Facebook });
                }
            }
        }

        public bool IsLoggedIn ()
        {
            return Xamarin.Facebook.AccessToken.CurrentAccessToken != null;
        }
    }
}
