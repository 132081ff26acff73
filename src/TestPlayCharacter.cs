/*
 * Sets up a PlayCharacter entirely from inspector values, including fixed TEST_ stats.
 */
using UnityEngine;

public class TestPlayCharacter : PlayCharacter {



    [SerializeField]
    private int CharacterNo;

    [SerializeField]
    private float TEST_hp;

    [SerializeField]
    private float TEST_damage;

    [SerializeField]
    private float TEST_speed;

    [SerializeField]
    private int TEST_dieDropAmount;

    [SerializeField]
    private int TEST_dieHPBonus;
    
    [SerializeField]
    private int TEST_dieDamageBonus;





    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}



    /// <summary>
    /// Fills a red-team, grade 1 info record named "Player" for the given player index, then calls
    /// CreateCharacter with CharacterNo.
    /// </summary>
    public void SetPlayerCharacterInfo(int playerIndex)
    {
        GamePlayCharacterInfo info = new GamePlayCharacterInfo();
        this.characterBase = this.transform;

        info.characterNo = CharacterNo;
        info.team = PlayerID.red;
        info.grade = 1;
        info.nickName = "Player";
        info.playerIndex = playerIndex;
        this.characterInfo = info;


        this.CreateCharacter(CharacterNo, true);

        // The TEST_ stats are assigned after CreateCharacter, so they replace any hp, damage,
        // speed or death-bonus values that call sets.
        this.hp = TEST_hp;
        this.damage = TEST_damage;
        this.speed = TEST_speed;
        this.dieDropAmount = TEST_dieDropAmount;
        this.dieHPBonus = TEST_dieHPBonus;
        this.dieDamageBonus = TEST_dieDamageBonus;
    }
}
