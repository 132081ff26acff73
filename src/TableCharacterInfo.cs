/// <summary>
/// One character's row of table data: its identity and display texts, its price and the currency of
/// that price, and its combat, movement and respawn values.
/// </summary>
public class TableCharacterInfo
{
    public int No;
    public string Name;
    public int WeaponNo;
    public string UI;
    public string Sound;
    public string Desc;
    public ItemPriceType PriceType;
    public int Price;
    public int PlayRespawnTime;
    public float hp;
    public float damage;
    public float moveTime;
    public float moveMaxDistance;
    public int dieDropAmount;
    public float dieHPBonus;
    public float dieDamageBonus;
}
