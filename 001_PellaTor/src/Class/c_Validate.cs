/*
 * Checks an email address with a regular expression: the pattern must match somewhere, and
 * removing every match must leave nothing, so the whole string must be made of matches.
 */
using System;
using System.Text.RegularExpressions;

namespace PellaTor.Class
{
    public class c_Validate
    {
        public bool Validate_Email(string Email)
        {
            string _expression = "\\w+([-+.']\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*";

            if (Regex.IsMatch(Email, _expression))
            {
                if (Regex.Replace(Email, _expression, string.Empty).Length == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
