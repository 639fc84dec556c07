/*
 * Returns a new Guid parsed from Strings.Text6() on each read.
 */
using System;
using LocalStrings;

namespace CalneLix
{
    class Settings
    {
        public static Guid SettingsGuid
        {
            get
            {
                return new Guid(Strings.Text6());
            }
        }
    }
}
