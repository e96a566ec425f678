/*
 * Runs the sign-up page's visual transitions from its view model. The constructor subscribes to
 * property changes, and each change of SelectedState scrolls the page to the top and cross-fades
 * from the current form to the next one. A separate handler for a PasswordValidationBehavior shows
 * the error label while the password is invalid.
 */
using LormeDor.ViewModels;

namespace LormeDor.Views.Auth.SignUp;

public partial class SignUpPage : BasePage
{
    public SignUpPage(SignUpViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
        // Subscribing after InitializeComponent means the named elements the handler uses already
        // exist.
        ViewModel.PropertyChanged += ViewModel_PropertyChanged;
    }

    void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName.Equals(nameof(SignUpViewModel.SelectedState)))
        {
            if (ViewModel is SignUpViewModel vm)
            {
                // The scroll is not awaited, so it runs at the same time as the fade.
                scroll.ScrollToAsync(0, 0, true);
                Animation transitionAnimation = new Animation();

                switch (vm.SelectedState)
                {
                    // Verification only scrolls to the top. Its commit has no child
                    // animations.
                    case SignUpState.Verification:
                        break;
                    case SignUpState.PasswordCreation:
                        // Both children span 0 to 1, so the old form fades out while the new one
                        // fades in; the old form is hidden only once its fade has finished.
                        transitionAnimation.Add(0, 1, new Animation(
                            (v) => verificationForm.Opacity = v, 1, 0, finished: () =>
                            {
                                verificationForm.IsVisible = false;
                            }));

                        transitionAnimation.Add(0, 1, new Animation(
                            (v) => passwordForm.Opacity = v, 0, 1));
                        break;
                    case SignUpState.Completed:
                        transitionAnimation.Add(0, 1, new Animation(
                            (v) => passwordForm.Opacity = v, 1, 0, finished: () =>
                            {
                                passwordForm.IsVisible = false;
                            }));

                        transitionAnimation.Add(0, 1, new Animation(
                            (v) => successForm.Opacity = v, 0, 1));
                        break;
                    default: break;
                }

                transitionAnimation.Commit(this, "transitionAnimation");
            }
        }
    }

    private void password_validation_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (sender is Validators.PasswordValidationBehavior behavior)
        {
            // Senders of any other type are ignored, and the label follows IsValid on every
            // property change of the behavior.
            errorLabel.IsVisible = !behavior.IsValid;
        }
    }
}
