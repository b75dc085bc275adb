/*
 * Account totals: a whole number of credits and a cash amount.
 */
namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    public class AccountBalances
    {
        public int TotalCredits { get; set; }
        public decimal TotalCash { get; set; }
    }
}
