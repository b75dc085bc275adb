namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    /// <summary>
    /// The driver and vehicle that accepted a booking, as shown to the passenger.
    /// </summary>
    public class ProfileDriverInfoResponse
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string BadgeNumber { get; set; }
        public string VehicleReg { get; set; }
        public string VehicleColour { get; set; }
        public string VehicleMake { get; set; }
        public string VehicleModel { get; set; }
    }
}
