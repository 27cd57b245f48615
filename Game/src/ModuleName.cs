/*
 * Collects module identifiers as string constants. Most values repeat the field name exactly. Xml
 * and Language are the exceptions and hold lower-case values. Every value in the class is
 * distinct, so each field names one module. Being const, every value is fixed when the code is
 * compiled.
 */
using System.Runtime.CompilerServices;

public class ModuleName
{
	/// <summary>
	/// "xml" and "language" are lower case, unlike the other values, so a case-sensitive match
	/// needs them written that way.
	/// </summary>
	public const string Xml = "xml";

	public const string Language = "language";

	public const string Login = "Login";

	public const string Load = "Load";

	public const string City = "City";

	public const string Controls = "Controls";

	public const string Create = "Create";

	public const string Guide = "Guide";

	public const string Home = "Home";

	public const string Town = "Town";

	public const string House = "House";

	public const string Battle = "Battle";

	public const string TeamBattle = "TeamBattle";

	public const string RoomBattle = "RoomBattle";

	public const string Bag = "Bag";

	public const string Chat = "Chat";

	public const string Mail = "Mail";

	public const string Friend = "Friend";

	public const string Training = "Training";

	public const string Storage = "Storage";

	public const string Camp = "Camp";

	public const string Market = "Market";

	public const string Meeting = "Meeting";

	public const string Smithy = "Smithy";

	public const string Wall = "Wall";

	public const string Farm = "Farm";

	public const string PreNotice = "PreNotice";

	public const string Generals = "Generals";

	public const string Shop = "Shop";

	public const string Tavern = "Tavern";

	public const string Magic = "Magic";

	public const string Alchemy = "Alchemy";

	public const string Place = "Place";

	public const string World = "World";

	public const string Task = "Task";

	public const string Mine = "Mine";

	public const string Expedition = "Expedition";

	public const string Family = "Family";

	public const string Help = "Help";

	public const string Process = "Process";

	public const string UnderPalace = "UnderPalace";

	public const string WorldBoss = "WorldBoss";

	public const string FanXian = "FanXian";

	public const string Treasury = "Treasury";

	public const string Setting = "Setting";

	public const string Arena = "Arena";

	public const string Pay = "Pay";

	public const string Activity = "Activity";

	public const string SevenDay = "SevenDay";

	public const string Siege = "Siege";

	public const string Daily = "Daily";

	public const string Ranking = "Ranking";

	public const string Achievement = "Achievement";

	public const string More = "More";

	public const string AtvDegree = "AtvDegree";

	public const string Glory = "Glory";

	/// <summary>
	/// Inside ModuleName, the simple name ForceCollection resolves to this string field rather than
	/// the ForceCollection class. Code here that wants the class must qualify it with global::.
	/// </summary>
	public const string ForceCollection = "ForceCollection";

	public const string Quest = "Quest";

	public const string Helper = "Helper";

	public const string TreasureMap = "TreasureMap";

	public const string BigMapResource = "BigMapResource";

	public const string ProductionCenter = "ProductionCenter";

	/// <summary>
	/// "BigMap" is a prefix of the four BigMap... values that follow, but whole-string equality
	/// keeps all five apart.
	/// </summary>
	public const string BigMap = "BigMap";

	public const string BigMapQueue = "BigMapQueue";

	public const string BigMapBuff = "BigMapBuff";

	public const string BigMapGuide = "BigMapGuide";

	public const string WarHall = "WarHall";
}
