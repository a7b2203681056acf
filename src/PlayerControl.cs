/*
 * Handles the player's contacts. A collision records the touched cube in the shared PublicValue.
 * Entering an enemy trigger either kicks the enemy away, when PublicValue.isAttack is set, or ends
 * the run with the player knocked back and time slowed. Both outcomes spawn a one-second blood
 * effect through CreateBlood.
 */
using UnityEngine;
using System;
public class PlayerControl : MonoBehaviour
{
    float force;
    /// <summary>
    /// Indices 1, 2, 4 and 5 are read, so at least six materials are needed.
    /// </summary>
    public Material[] Enemies;
    public Material[] bloods;
    public GameObject bloodPrefab;
    CPlayer player; 
    // Use this for initialization
    void Start()
    {
        player = new CPlayer ();

    }


    void OnCollisionEnter(Collision col)
    {

        SingletonBase<PublicValue>.Inst.currentCube = col.gameObject;
        SingletonBase<PublicValue>.Inst.currentCubePos = col.transform.parent.localPosition;

    }

    void OnTriggerEnter(Collider col)
    {
        if (GameManager.Instance.gameState == GameState.GAMEOVER)
        {
            return;
        }

        if (col.gameObject.name == "EnemyNormal" || col.gameObject.name == "EnemyGold")
        {
            SingletonBase<PublicValue>.Inst.colliderEnemy = col.transform.parent.gameObject;
            // Turning off the enemy's trigger box keeps this enemy from being handled a second
            // time.
            col.GetComponent<BoxCollider>().enabled = false;

            // Only a direction of exactly 1 gives +200; any other value, including 0, gives -200.
            if (SingletonBase<PublicValue>.Inst.playerDirection == 1)
            {
                force = 200f;
            }
            else
            {
                force = -200f;
            }


            if (SingletonBase<PublicValue>.Inst.isAttack)
            {
                SingletonBase<AudioMgr>.Inst.PlaySfx(col.transform.position, GameManager.Instance.hitEnemy);
                SingletonBase<PublicValue>.Inst.isKickEnemy = true;


                Rigidbody rigid = col.gameObject.GetComponent<Rigidbody>();
                rigid.AddForce(transform.right * force);
                rigid.AddTorque(transform.forward * -force * 0.5f);
                rigid.useGravity = true;

                CreateBlood(col.transform);

                if (col.gameObject.name == "EnemyNormal")
                {
                    col.GetComponent<Renderer>().sharedMaterial = Enemies[2];
                    // Random.Range with ints excludes the maximum, so a normal enemy gives 1 or 2
                    // coins and a gold one gives 10 to 29.
                    StartCoroutine(GameManager.Instance.UpCoins(col.transform, UnityEngine.Random.Range(1, 3)));
                }
                else if (col.gameObject.name == "EnemyGold")
                {
                    col.GetComponent<Renderer>().sharedMaterial = Enemies[5];
                    StartCoroutine(GameManager.Instance.UpCoins(col.transform, UnityEngine.Random.Range(10, 30)));
                }


            }
            else
            {
                SingletonBase<AudioMgr>.Inst.PlaySfx(transform.position, GameManager.Instance.bloodSpatter);
                SingletonBase<PublicValue>.Inst.isAttackedFromEnemy = true;
                // Setting GAMEOVER here makes the check at the top of this method ignore any later
                // enemy triggers.
                GameManager.Instance.gameState = GameState.GAMEOVER;


                Rigidbody rigid = gameObject.GetComponent<Rigidbody>();
                rigid.AddForce(-transform.right * force);
                rigid.AddTorque(transform.forward * force * 0.1f);
                GetComponent<BoxCollider>().isTrigger = true;

                if (PlayerPrefs.GetInt("CharacterID") == 1)
                {
                    SingletonBase<AudioMgr>.Inst.PlaySfx(transform.position, GameManager.Instance.playerFallWoman);
                }
                else
                {
                    SingletonBase<AudioMgr>.Inst.PlaySfx(transform.position, GameManager.Instance.playerFallMan);
                }
                // The death texture is loaded by name from Resources under Ninja, as the
                // character's name plus _death, and put on the child Quad's material.
                Texture texture = Resources.Load("Ninja/" + player.CharacterName+"_death") as Texture;
                Transform quad = transform.FindChild("Quad");
                quad.GetComponent<Renderer>().material.mainTexture = texture;

                CreateBlood(transform);

                Time.timeScale = 0.2f;

                if (col.gameObject.name == "EnemyNormal")
                {
                    col.gameObject.GetComponent<Renderer>().sharedMaterial = Enemies[1];
                }
                else if (col.gameObject.name == "EnemyGold")
                {
                    col.gameObject.GetComponent<Renderer>().sharedMaterial = Enemies[4];
                }


                // Invoke runs on scaled time, so with timeScale at 0.2 the 0.3 s delay lasts about
                // 1.5 s of real time before ResetTime sets it back to 1.
                Invoke("ResetTime", 0.3f);
            }
        }





    }

    void CreateBlood(Transform tr)
    {
        int direction = 0;

        // Blood for the player sprays along playerDirection, and blood for an enemy sprays the
        // opposite way.
        if (tr == transform)
        {
            direction = SingletonBase<PublicValue>.Inst.playerDirection;
        }
        else
        {
            direction = -SingletonBase<PublicValue>.Inst.playerDirection;
        }

        // The effect is placed under the player's parent at the player's local position, whichever
        // transform was passed.
        GameObject blood = Instantiate(bloodPrefab, transform.parent);
        var child = blood.transform.FindChild("BloodQuad").gameObject;
        // Range(0, 4) picks index 0 to 3, so bloods needs at least four materials.
        child.GetComponent<Renderer>().sharedMaterial = bloods[UnityEngine.Random.Range(0, 4)];
        blood.transform.localPosition = transform.localPosition;
        blood.transform.localScale = new Vector3(direction, 1, 1);
        // Over one second the effect widens from x scale direction to 3 × direction, fades its
        // quad to alpha 0 and slides 2 units against direction. With direction 1 it grows from 1
        // to 3 while moving toward -x, then it is destroyed.
        var ts = TweenScale.Begin(blood, 1f, new Vector3(3 * direction, 1f, 1f));
        ts.method = UITweener.Method.EaseOut;
        TweenAlpha.Begin(child, 1, 0);
        Vector3 des = transform.localPosition + Vector3.left * 2 * direction;
        var bt = TweenPosition.Begin(blood, 1f, des);
        bt.method = UITweener.Method.EaseOut;

        Destroy(blood, 1f);
    }
    void ResetTime()
    {


        Time.timeScale = 1f;
    }
}
