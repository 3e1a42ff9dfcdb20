namespace DataViewer;

using Microsoft.Maui.Devices;
using System;

public partial class LoginPage : ContentPage
{
    /// <summary>
    /// One client shared by every LoginPage instance, built from an app id and the device info's
    /// string form, so LastError reflects the latest attempt from either button.
    /// </summary>
    public static AuthenticationLib.RDSAuthentication auth = new AuthenticationLib.RDSAuthentication("<app-id>", Microsoft.Maui.Devices.DeviceInfo.Current.ToString());
    /// <summary>
    /// Static and never reset here, so after one success later clicks skip authentication and go
    /// straight to the assets page.
    /// </summary>
    public static bool authenticated = false;

    public LoginPage()
    {
        InitializeComponent();
    }

    private async void OnLoginClicked(object sender, EventArgs e)
    {
        if (!authenticated)
        {
            authenticated = await auth.AuthenticateEmail(txtUser.Text, txtPassword.Text);
        }
        if (authenticated)
        {
            this.Navigation.PushAsync(new AssetsPage());
        }
        else
        {
            // A failed attempt leaves authenticated false, so the next click retries.
            errEmailLogin.Text = "Login failed: " + auth.LastError;
        }
    }

    private async void OnRalnerenClicked(object sender, EventArgs e)
    {
        if (!authenticated)
        {
            authenticated = await auth.AuthenticateRalneren();
        }
        if (authenticated)
        {
            this.Navigation.PushAsync(new AssetsPage());
        }
        else
        {
            errRalnerenLogin.Text = "Login failed: " + auth.LastError;
        }
    }
}
