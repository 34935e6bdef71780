/*
 * Holds the string keys for flag drawings and for two brushes, all as compile-time constants with
 * no state, methods or required call order. Each flag key is its member name followed by the
 * shared "FlagImageDrawing" ending, which makes every flag key distinct. Default follows the same
 * pattern as the regions. The two brush keys do not end that way, so a test on that ending tells
 * flag keys apart from brush keys.
 */
namespace BrareVan.UI.Aurora.Controls.Controls.Icons;

/// <summary>
/// A static class of const fields only, so there is no instance, no static constructor and no
/// initialization order to respect. Every value is a non-empty literal, so callers never see null
/// or an empty key from here. Because these are public const fields, C# copies each value into any
/// assembly that reads it when that assembly is compiled. Changing a value here therefore needs
/// every consumer rebuilt, or they keep the old string.
/// </summary>
public static class FlagDrawingNames
{
    /// <summary>
    /// This ending is the last 16 characters of every flag key from Default through Zimbabwe. For
    /// example, Japan holds "Japan" followed by these 16 characters, and cutting them off again
    /// gives back "Japan". The constants below are written out in full rather than built from this
    /// field, so editing this value alone leaves all of them unchanged. Being internal, it is
    /// visible only inside this assembly, unlike the public keys.
    /// </summary>
    internal const string ImageDrawingPostfix = "FlagImageDrawing";
    /// <summary>
    /// Neither this key nor the next ends with ImageDrawingPostfix. A check such as
    /// EndsWith(ImageDrawingPostfix) therefore returns false for both, while it returns true for
    /// all 250 flag keys from Default to Zimbabwe.
    /// </summary>
    public const string ImageDrawingForegroundBrush = "ImageDrawingForegroundBrush";
    /// <summary>
    /// This is distinct from ImageDrawingForegroundBrush only by its middle word. Any lookup keyed
    /// on the two must use the exact constant, not a shared prefix such as "ImageDrawing", which
    /// both begin with.
    /// </summary>
    public const string ImageDrawingStateBrush = "ImageDrawingStateBrush";
    /// <summary>
    /// Default is built like a country key, member name plus ending, so code that handles flag keys
    /// treats it the same way. It stands for no region. It is one of the 250 keys that pass the
    /// EndsWith(ImageDrawingPostfix) test.
    /// </summary>
    public const string Default = "DefaultFlagImageDrawing";
    public const string Afghanistan = "AfghanistanFlagImageDrawing";
    public const string AlandIslands = "AlandIslandsFlagImageDrawing";
    public const string Albania = "AlbaniaFlagImageDrawing";
    public const string Algeria = "AlgeriaFlagImageDrawing";
    /// <summary>
    /// Matching has to compare whole strings. "SamoaFlagImageDrawing", the Samoa value below,
    /// appears inside this value, so a Contains or EndsWith search for Samoa's key would also hit
    /// AmericanSamoa.
    /// </summary>
    public const string AmericanSamoa = "AmericanSamoaFlagImageDrawing";
    public const string Andorra = "AndorraFlagImageDrawing";
    public const string Angola = "AngolaFlagImageDrawing";
    public const string Anguilla = "AnguillaFlagImageDrawing";
    public const string Antarctica = "AntarcticaFlagImageDrawing";
    public const string Antigua = "AntiguaFlagImageDrawing";
    public const string Argentina = "ArgentinaFlagImageDrawing";
    public const string Armenia = "ArmeniaFlagImageDrawing";
    public const string Aruba = "ArubaFlagImageDrawing";
    public const string Australia = "AustraliaFlagImageDrawing";
    public const string Austria = "AustriaFlagImageDrawing";
    public const string Azerbaijan = "AzerbaijanFlagImageDrawing";
    public const string Bahamas = "BahamasFlagImageDrawing";
    public const string Bahrain = "BahrainFlagImageDrawing";
    public const string Bangladesh = "BangladeshFlagImageDrawing";
    public const string Barbados = "BarbadosFlagImageDrawing";
    public const string Belarus = "BelarusFlagImageDrawing";
    public const string Belgium = "BelgiumFlagImageDrawing";
    public const string Belize = "BelizeFlagImageDrawing";
    public const string Benin = "BeninFlagImageDrawing";
    public const string Bermuda = "BermudaFlagImageDrawing";
    public const string Bhutan = "BhutanFlagImageDrawing";
    public const string Bolivia = "BoliviaFlagImageDrawing";
    public const string BonaireSintEustatiusSaba = "BonaireSintEustatiusSabaFlagImageDrawing";
    public const string BosniaAndHerzegovina = "BosniaAndHerzegovinaFlagImageDrawing";
    public const string Botswana = "BotswanaFlagImageDrawing";
    public const string BouvetIsland = "BouvetIslandFlagImageDrawing";
    public const string Brazil = "BrazilFlagImageDrawing";
    public const string BritishIndianOceanTerritory = "BritishIndianOceanTerritoryFlagImageDrawing";
    public const string Brunei = "BruneiFlagImageDrawing";
    public const string Bulgaria = "BulgariaFlagImageDrawing";
    public const string BurkinaFaso = "BurkinaFasoFlagImageDrawing";
    public const string Burundi = "BurundiFlagImageDrawing";
    public const string CaboVerde = "CaboVerdeFlagImageDrawing";
    public const string Cambodia = "CambodiaFlagImageDrawing";
    public const string Cameroon = "CameroonFlagImageDrawing";
    public const string Canada = "CanadaFlagImageDrawing";
    public const string CaymanIslands = "CaymanIslandsFlagImageDrawing";
    public const string CentralAfricanRepublic = "CentralAfricanRepublicFlagImageDrawing";
    public const string Chad = "ChadFlagImageDrawing";
    public const string Chile = "ChileFlagImageDrawing";
    public const string China = "ChinaFlagImageDrawing";
    public const string ChristmasIsland = "ChristmasIslandFlagImageDrawing";
    public const string CocosKeelingIslands = "CocosKeelingIslandsFlagImageDrawing";
    public const string Colombia = "ColombiaFlagImageDrawing";
    public const string Comoros = "ComorosFlagImageDrawing";
    /// <summary>
    /// The value for CongoTheDemocratic does not start with this whole string, because the ending
    /// comes right after "Congo" here. Both keys do start with "Congo", so a StartsWith test on the
    /// country part alone would match two entries.
    /// </summary>
    public const string Congo = "CongoFlagImageDrawing";
    public const string CongoTheDemocratic = "CongoTheDemocraticFlagImageDrawing";
    public const string CookIslands = "CookIslandsFlagImageDrawing";
    public const string CostaRica = "CostaRicaFlagImageDrawing";
    public const string CoteDIvoire = "CoteDIvoireFlagImageDrawing";
    public const string Croatia = "CroatiaFlagImageDrawing";
    public const string Cuba = "CubaFlagImageDrawing";
    public const string Curacao = "CuracaoFlagImageDrawing";
    public const string Cyprus = "CyprusFlagImageDrawing";
    public const string CzechRepublic = "CzechRepublicFlagImageDrawing";
    public const string Denmark = "DenmarkFlagImageDrawing";
    public const string Djibouti = "DjiboutiFlagImageDrawing";
    public const string Dominica = "DominicaFlagImageDrawing";
    public const string DominicanRepublic = "DominicanRepublicFlagImageDrawing";
    public const string Ecuador = "EcuadorFlagImageDrawing";
    public const string Egypt = "EgyptFlagImageDrawing";
    public const string ElSalvador = "ElSalvadorFlagImageDrawing";
    /// <summary>
    /// This value ends with "GuineaFlagImageDrawing", the Guinea key. So does PapuaNewGuinea.
    /// Searching by substring or suffix for Guinea's key would return three keys instead of one.
    /// </summary>
    public const string EquatorialGuinea = "EquatorialGuineaFlagImageDrawing";
    public const string Eritrea = "EritreaFlagImageDrawing";
    public const string Estonia = "EstoniaFlagImageDrawing";
    public const string Eswatini = "EswatiniFlagImageDrawing";
    public const string Ethiopia = "EthiopiaFlagImageDrawing";
    public const string FalklandIsland = "FalklandIslandFlagImageDrawing";
    public const string FaroeIslands = "FaroeIslandsFlagImageDrawing";
    public const string Fiji = "FijiFlagImageDrawing";
    public const string Finland = "FinlandFlagImageDrawing";
    public const string France = "FranceFlagImageDrawing";
    public const string FrenchGuiana = "FrenchGuianaFlagImageDrawing";
    public const string FrenchPolynesia = "FrenchPolynesiaFlagImageDrawing";
    public const string FrenchSouthernTerritories = "FrenchSouthernTerritoriesFlagImageDrawing";
    public const string Gabon = "GabonFlagImageDrawing";
    public const string Gambia = "GambiaFlagImageDrawing";
    public const string Georgia = "GeorgiaFlagImageDrawing";
    public const string Germany = "GermanyFlagImageDrawing";
    public const string Ghana = "GhanaFlagImageDrawing";
    public const string Gibraltar = "GibraltarFlagImageDrawing";
    public const string Greece = "GreeceFlagImageDrawing";
    public const string Greenland = "GreenlandFlagImageDrawing";
    public const string Grenada = "GrenadaFlagImageDrawing";
    public const string Guadeloupe = "GuadeloupeFlagImageDrawing";
    public const string Guam = "GuamFlagImageDrawing";
    public const string Guatemala = "GuatemalaFlagImageDrawing";
    public const string Guernsey = "GuernseyFlagImageDrawing";
    /// <summary>
    /// GuineaBissau is declared before Guinea. This listing is therefore not strictly alphabetical,
    /// and the same holds later for NorthKorea and NorfolkIsland and for SouthKorea and Slovakia.
    /// Code that shows these names in sorted order has to sort them itself.
    /// </summary>
    public const string GuineaBissau = "GuineaBissauFlagImageDrawing";
    /// <summary>
    /// Exact equality is the only comparison that singles out this key. Suffix and substring tests
    /// also match EquatorialGuinea and PapuaNewGuinea, as traced above.
    /// </summary>
    public const string Guinea = "GuineaFlagImageDrawing";
    public const string Guyana = "GuyanaFlagImageDrawing";
    public const string Haiti = "HaitiFlagImageDrawing";
    public const string HeardIslandandMcDonaldIslands = "HeardIslandandMcDonaldIslandsFlagImageDrawing";
    public const string HolySee = "HolySeeFlagImageDrawing";
    public const string Honduras = "HondurasFlagImageDrawing";
    public const string HongKong = "HongKongFlagImageDrawing";
    public const string Hungary = "HungaryFlagImageDrawing";
    public const string Iceland = "IcelandFlagImageDrawing";
    public const string India = "IndiaFlagImageDrawing";
    public const string Indonesia = "IndonesiaFlagImageDrawing";
    public const string Iran = "IranFlagImageDrawing";
    public const string Iraq = "IraqFlagImageDrawing";
    public const string Ireland = "IrelandFlagImageDrawing";
    public const string IsleOfMan = "IsleOfManFlagImageDrawing";
    public const string Israel = "IsraelFlagImageDrawing";
    public const string Italy = "ItalyFlagImageDrawing";
    public const string Jamaica = "JamaicaFlagImageDrawing";
    public const string Japan = "JapanFlagImageDrawing";
    public const string Jersey = "JerseyFlagImageDrawing";
    public const string Jordan = "JordanFlagImageDrawing";
    public const string Kazakhstan = "KazakhstanFlagImageDrawing";
    public const string Kenya = "KenyaFlagImageDrawing";
    public const string Kiribati = "KiribatiFlagImageDrawing";
    public const string Kuwait = "KuwaitFlagImageDrawing";
    public const string Kyrgyzstan = "KyrgyzstanFlagImageDrawing";
    public const string LaoPeoplesDemocraticRepublic = "LaoPeoplesDemocraticRepublicFlagImageDrawing";
    public const string Latvia = "LatviaFlagImageDrawing";
    public const string Lebanon = "LebanonFlagImageDrawing";
    public const string Lesotho = "LesothoFlagImageDrawing";
    public const string Liberia = "LiberiaFlagImageDrawing";
    public const string Libya = "LibyaFlagImageDrawing";
    public const string Liechtenstein = "LiechtensteinFlagImageDrawing";
    public const string Lithuania = "LithuaniaFlagImageDrawing";
    public const string Luxembourg = "LuxembourgFlagImageDrawing";
    public const string Macao = "MacaoFlagImageDrawing";
    public const string Madagascar = "MadagascarFlagImageDrawing";
    public const string Malawi = "MalawiFlagImageDrawing";
    public const string Malaysia = "MalaysiaFlagImageDrawing";
    public const string Maldives = "MaldivesFlagImageDrawing";
    public const string Mali = "MaliFlagImageDrawing";
    public const string Malta = "MaltaFlagImageDrawing";
    public const string MarshallIslands = "MarshallIslandsFlagImageDrawing";
    public const string Martinique = "MartiniqueFlagImageDrawing";
    public const string Mauritania = "MauritaniaFlagImageDrawing";
    public const string Mauritius = "MauritiusFlagImageDrawing";
    public const string Mayotte = "MayotteFlagImageDrawing";
    public const string Mexico = "MexicoFlagImageDrawing";
    public const string Micronesia = "MicronesiaFlagImageDrawing";
    public const string Moldova = "MoldovaFlagImageDrawing";
    public const string Monaco = "MonacoFlagImageDrawing";
    public const string Mongolia = "MongoliaFlagImageDrawing";
    public const string Montenegro = "MontenegroFlagImageDrawing";
    public const string Montserrat = "MontserratFlagImageDrawing";
    public const string Morocco = "MoroccoFlagImageDrawing";
    public const string Mozambique = "MozambiqueFlagImageDrawing";
    public const string Myanmar = "MyanmarFlagImageDrawing";
    public const string Namibia = "NamibiaFlagImageDrawing";
    public const string Nauru = "NauruFlagImageDrawing";
    public const string Nepal = "NepalFlagImageDrawing";
    public const string Netherlands = "NetherlandsFlagImageDrawing";
    public const string NewCaledonia = "NewCaledoniaFlagImageDrawing";
    public const string NewZealand = "NewZealandFlagImageDrawing";
    public const string Nicaragua = "NicaraguaFlagImageDrawing";
    /// <summary>
    /// "NigerFlagImageDrawing" is not a substring of the Nigeria value, because "ia" comes between
    /// "Niger" and the ending. Unlike Samoa or Guinea, Niger does not collide under a suffix
    /// search. A StartsWith test on "Niger" still matches both keys.
    /// </summary>
    public const string Niger = "NigerFlagImageDrawing";
    public const string Nigeria = "NigeriaFlagImageDrawing";
    public const string Niue = "NiueFlagImageDrawing";
    /// <summary>
    /// NorthKorea comes before NorfolkIsland here, while ordinal sorting puts "Norf" before "Nort".
    /// Anything that relies on declaration order gets this sequence, not a sorted one.
    /// </summary>
    public const string NorthKorea = "NorthKoreaFlagImageDrawing";
    public const string NorfolkIsland = "NorfolkIslandFlagImageDrawing";
    public const string NorthMacedonia = "NorthMacedoniaFlagImageDrawing";
    public const string NorthernMarianaIslands = "NorthernMarianaIslandsFlagImageDrawing";
    public const string Norway = "NorwayFlagImageDrawing";
    public const string Oman = "OmanFlagImageDrawing";
    public const string Pakistan = "PakistanFlagImageDrawing";
    public const string Palau = "PalauFlagImageDrawing";
    public const string Palestine = "PalestineFlagImageDrawing";
    public const string Panama = "PanamaFlagImageDrawing";
    public const string PapuaNewGuinea = "PapuaNewGuineaFlagImageDrawing";
    public const string Paraguay = "ParaguayFlagImageDrawing";
    public const string Peru = "PeruFlagImageDrawing";
    public const string Philippines = "PhilippinesFlagImageDrawing";
    public const string Pitcairn = "PitcairnFlagImageDrawing";
    public const string Poland = "PolandFlagImageDrawing";
    public const string Portugal = "PortugalFlagImageDrawing";
    public const string PuertoRico = "PuertoRicoFlagImageDrawing";
    public const string Qatar = "QatarFlagImageDrawing";
    public const string Reunion = "ReunionFlagImageDrawing";
    public const string Romania = "RomaniaFlagImageDrawing";
    public const string Russia = "RussiaFlagImageDrawing";
    public const string Rwanda = "RwandaFlagImageDrawing";
    public const string SaintBarthelemy = "SaintBarthelemyFlagImageDrawing";
    public const string SaintHelenaAscensionIsland = "SaintHelenaAscensionIslandFlagImageDrawing";
    public const string SaintKittsandNevis = "SaintKittsandNevisFlagImageDrawing";
    public const string SaintLucia = "SaintLuciaFlagImageDrawing";
    public const string SaintMartinFrenchpart = "SaintMartinFrenchpartFlagImageDrawing";
    public const string SaintPierreandMiquelon = "SaintPierreandMiquelonFlagImageDrawing";
    public const string SaintVincentandtheGrenadines = "SaintVincentandtheGrenadinesFlagImageDrawing";
    /// <summary>
    /// This key is contained in the AmericanSamoa value, so only an exact comparison separates the
    /// two.
    /// </summary>
    public const string Samoa = "SamoaFlagImageDrawing";
    public const string SanMarino = "SanMarinoFlagImageDrawing";
    public const string SaoTomeandPrincipe = "SaoTomeandPrincipeFlagImageDrawing";
    public const string SaudiArabia = "SaudiArabiaFlagImageDrawing";
    public const string Senegal = "SenegalFlagImageDrawing";
    public const string Serbia = "SerbiaFlagImageDrawing";
    public const string Seychelles = "SeychellesFlagImageDrawing";
    public const string SierraLeone = "SierraLeoneFlagImageDrawing";
    public const string Singapore = "SingaporeFlagImageDrawing";
    public const string SintMaartenDutchpart = "SintMaartenDutchpartFlagImageDrawing";
    /// <summary>
    /// SouthKorea is declared among the S entries before Slovakia, out of alphabetical order. This
    /// matters only to code that expects the list order to be sorted.
    /// </summary>
    public const string SouthKorea = "SouthKoreaFlagImageDrawing";
    public const string Slovakia = "SlovakiaFlagImageDrawing";
    public const string Slovenia = "SloveniaFlagImageDrawing";
    public const string SolomonIslands = "SolomonIslandsFlagImageDrawing";
    public const string Somalia = "SomaliaFlagImageDrawing";
    public const string SouthAfrica = "SouthAfricaFlagImageDrawing";
    public const string SouthGeorgianSandwichIslands = "SouthGeorgianSandwichIslandsFlagImageDrawing";
    /// <summary>
    /// "SudanFlagImageDrawing" sits at the end of this value. An EndsWith check for Sudan's key
    /// would return true for SouthSudan as well.
    /// </summary>
    public const string SouthSudan = "SouthSudanFlagImageDrawing";
    public const string Spain = "SpainFlagImageDrawing";
    public const string SriLanka = "SriLankaFlagImageDrawing";
    /// <summary>
    /// Exact equality is needed here, because SouthSudan's value ends with this string.
    /// </summary>
    public const string Sudan = "SudanFlagImageDrawing";
    public const string Suriname = "SurinameFlagImageDrawing";
    public const string SvalbardandJanMayen = "SvalbardandJanMayenFlagImageDrawing";
    public const string Sweden = "SwedenFlagImageDrawing";
    public const string Switzerland = "SwitzerlandFlagImageDrawing";
    public const string SyrianArabRepublic = "SyrianArabRepublicFlagImageDrawing";
    public const string Taiwan = "TaiwanFlagImageDrawing";
    public const string Tajikistan = "TajikistanFlagImageDrawing";
    public const string Tanzania = "TanzaniaFlagImageDrawing";
    public const string Thailand = "ThailandFlagImageDrawing";
    public const string TimorLeste = "TimorLesteFlagImageDrawing";
    public const string Togo = "TogoFlagImageDrawing";
    public const string Tokelau = "TokelauFlagImageDrawing";
    public const string Tonga = "TongaFlagImageDrawing";
    public const string TrinidadAndTobago = "TrinidadAndTobagoFlagImageDrawing";
    public const string Tunisia = "TunisiaFlagImageDrawing";
    public const string Turkey = "TurkeyFlagImageDrawing";
    public const string Turkmenistan = "TurkmenistanFlagImageDrawing";
    public const string TurksandCaicosIslands = "TurksandCaicosIslandsFlagImageDrawing";
    public const string Tuvalu = "TuvaluFlagImageDrawing";
    public const string Uganda = "UgandaFlagImageDrawing";
    public const string Ukraine = "UkraineFlagImageDrawing";
    public const string UnitedArabEmirates = "UnitedArabEmiratesFlagImageDrawing";
    public const string UnitedKingdom = "UnitedKingdomFlagImageDrawing";
    /// <summary>
    /// This value and UnitedStates both begin with "UnitedStates". The ending follows "States"
    /// directly only in the UnitedStates key, so the full strings do not overlap as substrings. A
    /// prefix test on the country part would still match both.
    /// </summary>
    public const string UnitedStatesMinorOutlyingIslands = "UnitedStatesMinorOutlyingIslandsFlagImageDrawing";
    public const string UnitedStates = "UnitedStatesFlagImageDrawing";
    public const string Uruguay = "UruguayFlagImageDrawing";
    public const string Uzbekistan = "UzbekistanFlagImageDrawing";
    public const string Vanuatu = "VanuatuFlagImageDrawing";
    public const string Venezuela = "VenezuelaFlagImageDrawing";
    public const string Vietnam = "VietnamFlagImageDrawing";
    public const string VirginIslandsBritish = "VirginIslandsBritishFlagImageDrawing";
    /// <summary>
    /// VirginIslandsUS and VirginIslandsBritish share the prefix "VirginIslands" and differ only in
    /// what comes after it. Like every key here, each is unique because its member name is unique
    /// and the shared ending is the same.
    /// </summary>
    public const string VirginIslandsUS = "VirginIslandsUSFlagImageDrawing";
    public const string WallisandFutuna = "WallisandFutunaFlagImageDrawing";
    public const string WesternSahara = "WesternSaharaFlagImageDrawing";
    public const string Yemen = "YemenFlagImageDrawing";
    public const string Zambia = "ZambiaFlagImageDrawing";
    /// <summary>
    /// Zimbabwe is the last of 250 flag keys, running from Default through this line. Adding a
    /// region means writing its name followed by the same 16-character ending. That keeps the
    /// name-plus-ending pattern and keeps the key distinct from the others, including the two brush
    /// keys.
    /// </summary>
    public const string Zimbabwe = "ZimbabweFlagImageDrawing";
}
