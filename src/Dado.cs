/*
 * Die the player clicks: a roll starts only while no roll, question or pawn move is under way,
 * draws 1 to 6 and passes it to the Animator to show that face. DadoRolado then hands the stored
 * number to the current team's pawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dado : MonoBehaviour
{

    GameManager gamemanager;
    Animator animacao;
    int random;
    bool rolando;
    // Start is called before the first frame update
    void Start()
    {
        gamemanager = GameObject.Find("Tabuleiro").GetComponent<GameManager>();
        animacao = gameObject.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnMouseDown()
    {
        if (!rolando && !gamemanager.pergunta && !gamemanager.GetPeao().GetComponent<Mov>().andando)
        {
            random = Random.Range(1, 7);
            animacao.SetTrigger("rolar");
            animacao.SetInteger("numero_dado", random);
            rolando = true;
        }
    }

    public void DadoRolado()
    {
        // The rolando check makes a second call without a new roll do nothing.
        if(rolando)
            gamemanager.GetPeao().GetComponent<Mov>().Mover(random);
        rolando = false;
    }
}
