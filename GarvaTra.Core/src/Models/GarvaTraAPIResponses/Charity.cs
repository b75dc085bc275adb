/*
 * A charity's name, description, referral code and registration number, all held as plain strings.
 */
namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    public class Charity
    {
        public Charity()
        {
        }


        public string Name { get; set; }
        public string Description { get; set; }
        public string ReferralCode {get;set;}
        public string RegNumber { get; set; }
    }

}
