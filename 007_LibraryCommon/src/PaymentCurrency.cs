/*
 * Lists the two currencies a payment can be in; ConfigurationTokens picks one for the application.
 */
namespace Library.Common
{
    public enum PaymentCurrency
    {
        Rubbles,
        Dollars
    }
}
