/*
 * Joins the five UTM fields into one tilde-separated string, for example "a~b~c~d~e", or returns
 * null when no parameters are given.
 */
using Library.Api.Users.Requests;

namespace Library.Logic.Extensions;

public static class UtmParametersExtensions
{
    public static String? ToOneString(this UtmParameters? utmParameters)
    {
        if (utmParameters == null)
        {
            return null;
        }

        return
            $"{utmParameters.Source}~{utmParameters.Medium}~{utmParameters.Campaign}~{utmParameters.Content}~{utmParameters.Term}";
    }
}
