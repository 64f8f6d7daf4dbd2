/*
 * Chooses a thread's UI culture from its formatting culture. A fixed table maps the locale
 * identifiers of supported cultures and their regional variants to the one UI culture used for
 * them, and SetThreadUICulture applies that mapping. The table is built once in the static
 * constructor and only read afterwards. Cultures absent from the table leave the thread's UI
 * culture as it is.
 */
using System.Collections.Generic;
using System.Threading;
using System.Globalization;

namespace Box.OutLook_AddIn
{
    static class InternalLocalization
    {
        /// <summary>
        /// Keys are CurrentCulture identifiers, and values are the identifier to use for
        /// CurrentUICulture.
        /// </summary>
        private static readonly Dictionary<int, int> currentCultureToCurrentUICulture;

        static InternalLocalization()
        {
            currentCultureToCurrentUICulture = GetCultureMappings();
        }

        internal static void SetThreadUICulture(Thread thread)
        {
            int currentUICultureLCID;
            // Changes the UI culture only when the formatting culture is in the table and the UI
            // culture differs. For example, a thread with CurrentCulture deAT and UI culture enUS
            // gets deDE, while one already on deDE is left untouched.
            if (currentCultureToCurrentUICulture.TryGetValue(thread.CurrentCulture.LCID, out currentUICultureLCID) &&
                thread.CurrentUICulture.LCID != currentUICultureLCID)
            {
                // A new CultureInfo is built from the mapped identifier each time a change is
                // needed.
                thread.CurrentUICulture = new CultureInfo(currentUICultureLCID);
            }
        }

        /// <summary>
        /// Builds a new dictionary on each call; the static constructor calls it once.
        /// </summary>
        private static Dictionary<int, int> GetCultureMappings()
        {
            // Regional variants collapse onto one culture: every Spanish variant listed maps to
            // esES, zhHK to zhTW, zhSG to zhCN, enBZ to enUS and deAT to deDE. The other listed
            // cultures map to themselves so they are recognised as well.
            return new Dictionary<int, int>
            {
               { LCID.deAT, LCID.deDE },
               { LCID.deDE, LCID.deDE },
               { LCID.enBZ, LCID.enUS },
               { LCID.esAR, LCID.esES },
               { LCID.esCL, LCID.esES },
               { LCID.esCO, LCID.esES },
               { LCID.esCR, LCID.esES },
               { LCID.esEC, LCID.esES },
               { LCID.esES, LCID.esES },
               { LCID.esGT, LCID.esES },
               { LCID.esHN, LCID.esES },
               { LCID.esNI, LCID.esES },
               { LCID.esPA, LCID.esES },
               { LCID.esPE, LCID.esES },
               { LCID.esPR, LCID.esES },
               { LCID.esPY, LCID.esES },
               { LCID.esSV, LCID.esES },
               { LCID.esUY, LCID.esES },
               { LCID.esVE, LCID.esES },
               { LCID.fiFI, LCID.fiFI },
               { LCID.frFR, LCID.frFR },
               { LCID.itIT, LCID.itIT },
               { LCID.jaJP, LCID.jaJP },
               { LCID.koKR, LCID.koKR },
               { LCID.nlNL, LCID.nlNL },
               { LCID.ptBR, LCID.ptBR },
               { LCID.ruRU, LCID.ruRU },
               { LCID.svSE, LCID.svSE },
               { LCID.zhCN, LCID.zhCN },
               { LCID.zhHK, LCID.zhTW },
               { LCID.zhSG, LCID.zhCN },
               { LCID.zhTW, LCID.zhTW },
            };
        }

        /// <summary>
        /// Named locale identifiers used as the keys and values of the mapping table, so the table
        /// reads by name rather than by number.
        /// </summary>
        private static class LCID
        {
            internal const int deAT = 0x00000c07;
            internal const int deDE = 0x00000407;
            internal const int enBZ = 0x00002809;
            internal const int enUS = 0x00000409;
            internal const int esAR = 0x00002c0a;
            internal const int esCL = 0x0000340a;
            internal const int esCO = 0x0000240a;
            internal const int esCR = 0x0000140a;
            internal const int esEC = 0x0000300a;
            internal const int esES = 0x00000c0a;
            internal const int esGT = 0x0000100a;
            internal const int esHN = 0x0000480a;
            internal const int esNI = 0x00004c0a;
            internal const int esPA = 0x0000180a;
            internal const int esPE = 0x0000280a;
            internal const int esPR = 0x0000500a;
            internal const int esPY = 0x00003c0a;
            internal const int esSV = 0x0000440a;
            internal const int esUY = 0x0000380a;
            internal const int esVE = 0x0000200a;
            internal const int fiFI = 0x0000040b;
            internal const int frFR = 0x0000040c;
            internal const int itIT = 0x00000410;
            internal const int jaJP = 0x00000411;
            internal const int koKR = 0x00000412;
            internal const int nlNL = 0x00000413;
            internal const int ptBR = 0x00000416;
            internal const int ruRU = 0x00000419;
            internal const int svSE = 0x0000041d;
            internal const int zhCN = 0x00000804;
            internal const int zhHK = 0x00000c04;
            internal const int zhSG = 0x00001004;
            internal const int zhTW = 0x00000404;
        }
    }
}
