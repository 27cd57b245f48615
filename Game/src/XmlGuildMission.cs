/// <summary>
/// Guild mission config row that inherits its fields from XmlAdminMission and adds none.
/// </summary>
[TConfigPath("XMLTguildmission")]
public class XmlGuildMission : XmlAdminMission
{
}
