/// <summary>
/// The march kinds sent with a palace expedition: going to, or attacking, each place.
/// </summary>
public enum BigMapExpeditionType
{
    Go_to_main_city = 1,
    Attack_main_city = 2,
    Go_to_Manjia_gate = 3,
    Attack_Manjia_gate = 4,
    Go_to_Hanxi = 5,
    Attack_Hanxi = 6,
    Go_to_Manxun_passage = 7,
    Attack_Manxun_passage = 8,
    Go_to_Shumen = 9,
    Attack_Shumen = 10,
}
