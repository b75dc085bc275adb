/*
 * Holds a decimal price estimate for the booking summary page.
 */
namespace GarvaTra.Droid.Common.Fragments.UI.BookingSummary
{
    public class BookingSummaryModel
    {
        public decimal PriceEstimate { get; set; }
    }
}
