/*
 * Sign-up steps in declared order: verification, password creation, completed.
 */
namespace LormeDor.ViewModels
{
    public enum SignUpState
    {
        Verification,

        PasswordCreation,

        Completed
    }
}
