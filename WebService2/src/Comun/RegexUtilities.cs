/*
 * Tests whether text looks like an email address.
 */
using System.Text.RegularExpressions;

namespace WebService2.Comun
{
    public class RegexUtilities
    {
        public bool IsValidEmail(string pCorreo)
        {
            if (string.IsNullOrWhiteSpace(pCorreo))
                return false;
            return Regex.IsMatch(pCorreo.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
