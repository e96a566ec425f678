/*
 * Community Toolkit popup that shows the title and message passed in and closes through
 * OnCloseClicked.
 */
using CommunityToolkit.Maui.Views;

namespace LormeDor.Views.Popups;

public partial class MessagePopup : Popup
{
    public MessagePopup(string title, string message)
    {
        InitializeComponent();
        titleLabel.Text = title;
        messageLabel.Text = message;
    }

    async void OnCloseClicked(object sender, EventArgs e)
    {
        await CloseAsync();
    }
}
