/*
 * Defines a fixed set of public string constants, one per flag drawing plus a default and two
 * brush names, so callers share one compile-time name for each instead of typing literals. Each
 * flag value is a place-style word followed by the private suffix, so Albania yields
 * "AlbaniaImageDrawing". Because the members are const, their values are copied into any assembly
 * that reads them when it compiles, so a changed value only reaches that assembly after it is
 * rebuilt.
 */
namespace RalsaFen.Controls.Controls.Icons
{
    /// <summary>
    /// Static class with only const members, so it holds no state and there is no initialization
    /// order to respect; any member can be read at any time.
    /// </summary>
    public static class FlagIconDrawingNames
    {
        /// <summary>
        /// Private, so it only shapes the values in this class; constant interpolated strings let
        /// it be joined into other const fields at compile time. Changing it changes every flag
        /// value and Default at once, but not the two brush names below, which are written out in
        /// full.
        /// </summary>
        private const string ImageDrawingPostfix = "ImageDrawing";
        /// <summary>
        /// Written as a full literal rather than built from the suffix; its value begins with
        /// ImageDrawing instead of ending with it, so it does not follow the flag pattern.
        /// </summary>
        public const string ImageDrawingForegroundBrush = "ImageDrawingForegroundBrush";
        /// <summary>
        /// Like the foreground name, a literal that starts with ImageDrawing and is unaffected by
        /// the suffix constant.
        /// </summary>
        public const string ImageDrawingStateBrush = "ImageDrawingStateBrush";

        /// <summary>
        /// Resolves to "DefaultImageDrawing"; it is the only entry that is not a place name, yet it
        /// follows the same suffix rule as the flags.
        /// </summary>
        public const string Default = $"Default{ImageDrawingPostfix}";

        /// <summary>
        /// Each flag value is its field name plus the suffix, e.g. BosniaAndHerzegovina becomes
        /// "BosniaAndHerzegovinaImageDrawing"; every entry keeps the text before the suffix
        /// identical to the field name, so keep that rule when adding one.
        /// </summary>
        public const string Albania = $"Albania{ImageDrawingPostfix}";
        public const string Argentina = $"Argentina{ImageDrawingPostfix}";
        public const string Australia = $"Australia{ImageDrawingPostfix}";
        public const string Austria = $"Austria{ImageDrawingPostfix}";
        public const string Azerbaijan = $"Azerbaijan{ImageDrawingPostfix}";
        public const string Belgium = $"Belgium{ImageDrawingPostfix}";
        public const string BosniaAndHerzegovina = $"BosniaAndHerzegovina{ImageDrawingPostfix}";
        public const string Brazil = $"Brazil{ImageDrawingPostfix}";
        public const string Bulgaria = $"Bulgaria{ImageDrawingPostfix}";
        public const string Canada = $"Canada{ImageDrawingPostfix}";
        public const string Chile = $"Chile{ImageDrawingPostfix}";
        public const string CostaRica = $"CostaRica{ImageDrawingPostfix}";

        /// <summary>
        /// The entries are not in strict alphabetical order (Colombia follows CostaRica,
        /// NorthMacedonia precedes Malaysia); as compile-time constants their order has no effect
        /// on any value, so new entries can go anywhere.
        /// </summary>
        public const string Colombia = $"Colombia{ImageDrawingPostfix}";
        public const string Croatia = $"Croatia{ImageDrawingPostfix}";
        public const string Cyprus = $"Cyprus{ImageDrawingPostfix}";
        public const string CzechRepublic = $"CzechRepublic{ImageDrawingPostfix}";
        public const string Denmark = $"Denmark{ImageDrawingPostfix}";
        public const string Estonia = $"Estonia{ImageDrawingPostfix}";
        public const string Finland = $"Finland{ImageDrawingPostfix}";
        public const string France = $"France{ImageDrawingPostfix}";
        public const string Georgia = $"Georgia{ImageDrawingPostfix}";
        public const string Germany = $"Germany{ImageDrawingPostfix}";
        public const string Greece = $"Greece{ImageDrawingPostfix}";
        public const string HongKong = $"HongKong{ImageDrawingPostfix}";
        public const string Hungary = $"Hungary{ImageDrawingPostfix}";
        public const string Iceland = $"Iceland{ImageDrawingPostfix}";
        public const string India = $"India{ImageDrawingPostfix}";
        public const string Indonesia = $"Indonesia{ImageDrawingPostfix}";
        public const string Ireland = $"Ireland{ImageDrawingPostfix}";
        public const string Israel = $"Israel{ImageDrawingPostfix}";
        public const string Italy = $"Italy{ImageDrawingPostfix}";
        public const string Japan = $"Japan{ImageDrawingPostfix}";
        public const string Latvia = $"Latvia{ImageDrawingPostfix}";
        public const string Lithuania = $"Lithuania{ImageDrawingPostfix}";
        public const string Luxembourg = $"Luxembourg{ImageDrawingPostfix}";
        public const string NorthMacedonia = $"NorthMacedonia{ImageDrawingPostfix}";
        public const string Malaysia = $"Malaysia{ImageDrawingPostfix}";
        public const string Mexico = $"Mexico{ImageDrawingPostfix}";
        public const string Moldova = $"Moldova{ImageDrawingPostfix}";
        public const string Netherlands = $"Netherlands{ImageDrawingPostfix}";
        public const string NewZealand = $"NewZealand{ImageDrawingPostfix}";
        public const string Norway = $"Norway{ImageDrawingPostfix}";
        public const string Poland = $"Poland{ImageDrawingPostfix}";
        public const string Portugal = $"Portugal{ImageDrawingPostfix}";
        public const string Romania = $"Romania{ImageDrawingPostfix}";
        public const string Serbia = $"Serbia{ImageDrawingPostfix}";
        public const string Singapore = $"Singapore{ImageDrawingPostfix}";
        public const string Slovakia = $"Slovakia{ImageDrawingPostfix}";
        public const string Slovenia = $"Slovenia{ImageDrawingPostfix}";
        public const string SouthAfrica = $"SouthAfrica{ImageDrawingPostfix}";
        public const string SouthKorea = $"SouthKorea{ImageDrawingPostfix}";
        public const string Spain = $"Spain{ImageDrawingPostfix}";
        public const string Sweden = $"Sweden{ImageDrawingPostfix}";
        public const string Switzerland = $"Switzerland{ImageDrawingPostfix}";
        public const string Taiwan = $"Taiwan{ImageDrawingPostfix}";
        public const string Thailand = $"Thailand{ImageDrawingPostfix}";
        public const string Turkey = $"Turkey{ImageDrawingPostfix}";
        public const string Ukraine = $"Ukraine{ImageDrawingPostfix}";
        public const string UnitedKingdom = $"UnitedKingdom{ImageDrawingPostfix}";
        public const string UnitedArabEmirates = $"UnitedArabEmirates{ImageDrawingPostfix}";
        public const string UnitedStates = $"UnitedStates{ImageDrawingPostfix}";
        public const string Vietnam = $"Vietnam{ImageDrawingPostfix}";
        /// <summary>
        /// A second alphabetical run starts here; check both runs before adding a place, because a
        /// duplicate field name fails to compile, but a second field with another name and the same
        /// text before the suffix would give two members one value.
        /// </summary>
        public const string Algeria = $"Algeria{ImageDrawingPostfix}";
        public const string Andorra = $"Andorra{ImageDrawingPostfix}";
        public const string Armenia = $"Armenia{ImageDrawingPostfix}";
        public const string Bahamas = $"Bahamas{ImageDrawingPostfix}";
        public const string Bangladesh = $"Bangladesh{ImageDrawingPostfix}";
        public const string Belize = $"Belize{ImageDrawingPostfix}";
        public const string Bermuda = $"Bermuda{ImageDrawingPostfix}";
        public const string Bhutan = $"Bhutan{ImageDrawingPostfix}";
        public const string Bolivia = $"Bolivia{ImageDrawingPostfix}";
        public const string Brunei = $"Brunei{ImageDrawingPostfix}";
        public const string Cambodia = $"Cambodia{ImageDrawingPostfix}";
        public const string CaymanIslands = $"CaymanIslands{ImageDrawingPostfix}";
        public const string DominicanRepublic = $"DominicanRepublic{ImageDrawingPostfix}";
        public const string Ecuador = $"Ecuador{ImageDrawingPostfix}";
        public const string Egypt = $"Egypt{ImageDrawingPostfix}";
        public const string ElSalvador = $"ElSalvador{ImageDrawingPostfix}";
        public const string Ghana = $"Ghana{ImageDrawingPostfix}";
        public const string Greenland = $"Greenland{ImageDrawingPostfix}";
        public const string Guam = $"Guam{ImageDrawingPostfix}";
        public const string Guatemala = $"Guatemala{ImageDrawingPostfix}";
        public const string Honduras = $"Honduras{ImageDrawingPostfix}";
        public const string IsleOfMan = $"IsleOfMan{ImageDrawingPostfix}";
        public const string Jamaica = $"Jamaica{ImageDrawingPostfix}";
        public const string Jersey = $"Jersey{ImageDrawingPostfix}";
        public const string Kenya = $"Kenya{ImageDrawingPostfix}";
        public const string Kazakhstan = $"Kazakhstan{ImageDrawingPostfix}";
        /// <summary>
        /// The text before the suffix is the same as the identifier, so the value is
        /// "LaoPeoplesDemocraticRepublicImageDrawing", with no apostrophe or spaces.
        /// </summary>
        public const string LaoPeoplesDemocraticRepublic = $"LaoPeoplesDemocraticRepublic{ImageDrawingPostfix}";
        public const string Lebanon = $"Lebanon{ImageDrawingPostfix}";
        public const string Liechtenstein = $"Liechtenstein{ImageDrawingPostfix}";
        public const string Malta = $"Malta{ImageDrawingPostfix}";
        public const string Monaco = $"Monaco{ImageDrawingPostfix}";
        public const string Mongolia = $"Mongolia{ImageDrawingPostfix}";
        public const string Montenegro = $"Montenegro{ImageDrawingPostfix}";
        public const string Morocco = $"Morocco{ImageDrawingPostfix}";
        public const string Myanmar = $"Myanmar{ImageDrawingPostfix}";
        public const string Nepal = $"Nepal{ImageDrawingPostfix}";
        public const string Nigeria = $"Nigeria{ImageDrawingPostfix}";
        public const string Pakistan = $"Pakistan{ImageDrawingPostfix}";
        public const string Panama = $"Panama{ImageDrawingPostfix}";
        public const string PapuaNewGuinea = $"PapuaNewGuinea{ImageDrawingPostfix}";
        public const string Paraguay = $"Paraguay{ImageDrawingPostfix}";
        public const string Peru = $"Peru{ImageDrawingPostfix}";
        public const string Philippines = $"Philippines{ImageDrawingPostfix}";
        public const string PuertoRico = $"PuertoRico{ImageDrawingPostfix}";
        public const string SriLanka = $"SriLanka{ImageDrawingPostfix}";
        public const string TrinidadAndTobago = $"TrinidadAndTobago{ImageDrawingPostfix}";
        public const string Uruguay = $"Uruguay{ImageDrawingPostfix}";
        public const string Uzbekistan = $"Uzbekistan{ImageDrawingPostfix}";
        /// <summary>
        /// Last flag entry, giving "VenezuelaImageDrawing"; as with every entry here, renaming the
        /// field breaks callers that use it by name, while changing only its text changes what
        /// rebuilt callers receive.
        /// </summary>
        public const string Venezuela = $"Venezuela{ImageDrawingPostfix}";
    }
}
