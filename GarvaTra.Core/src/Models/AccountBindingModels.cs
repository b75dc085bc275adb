/*
 * Groups request bodies for account actions: linking an external login, changing or setting a
 * password, registering a user with driver and vehicle details, registering an external user and
 * removing a login. The classes only hold values. Nothing here checks that NewPassword matches
 * ConfirmPassword or that fields are filled.
 */
namespace GarvaTra.Core.Models
{
    /// <summary>
    /// Only a container: the nested types are named through it, as
    /// AccountBindingModels.RegisterBindingModel.
    /// </summary>
    public class AccountBindingModels
    {
        public class AddExternalLoginBindingModel
        {
            public string ExternalAccessToken { get; set; }
        }

        public class ChangePasswordBindingModel
        {
            public string OldPassword { get; set; }

            public string NewPassword { get; set; }

            public string ConfirmPassword { get; set; }
        }

        public class RegisterBindingModel
        {
            public string Name { get; set; }
            public string BadgeNumber { get; set; }
            public string PlateNumber { get; set; }
            public string VehicleMake { get; set; }
            public string VehicleModel { get; set; }
            public string VehicleColour { get; set; }
            public string VehicleReg { get; set; }
            public string CouncilArea { get; set; }
            /// <summary>
            /// An int, so an unset seat count is 0.
            /// </summary>
            public int NumberOfSeats { get; set; }
            public string MobileNumber { get; set; }
            public string HomeStreet { get; set; }
            public string HomeTown { get; set; }
            public string HomePostcode { get; set; }

            /// <summary>
            /// Email and Password are virtual so a derived model can override them.
            /// </summary>
            public virtual string Email { get; set; }

            public virtual string Password { get; set; }

            public bool IsDriver { get; set; }
            public bool AcceptJobsByPhone { get; set; }
            public bool AcceptCardPayments { get; set; }
            public bool AcceptAccountPayments { get; set; }
            public string ReferralNumber { get; set; }
        }

        public class RegisterExternalBindingModel
        {
            public string UserName { get; set; }
        }

        public class RemoveLoginBindingModel
        {
            public string LoginProvider { get; set; }

            public string ProviderKey { get; set; }
        }

        public class SetPasswordBindingModel
        {
            public string NewPassword { get; set; }

            public string ConfirmPassword { get; set; }
        }
    }
}
