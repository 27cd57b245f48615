/// <summary>
/// Config row for a resource place: model, output type and amount, seize time and quick upgrade.
/// </summary>
[TConfigPath("XMLTplaceoutput")]
public class XmlPlaceOutput
{
	public int resources_id;

	public string resources_model;

	public string output_type;

	public int output_quantity;

	public int seize_time;

	public int quick_upgrade;
}
