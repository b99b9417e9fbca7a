/*
 * Moves a pawn around the 24-square ring one square at a time. Mover advances the target index,
 * Update steps toward the next square each frame, and on reaching the target it reports the stop
 * to GameManager once.
 */
using UnityEngine;

public class Mov : MonoBehaviour
{
    
    [HideInInspector]
    public bool andando;
    public float speed;
    Animator animacao;
    GameObject peao;
    GameManager gamemanager;
    Vector3 posicao_casa;
    Vector3 prox_casa;
    int casa_atual= 0;
    int casa_final= 0;

    // Start is called before the first frame update
    void Start()
    {
        peao = gameObject;
        animacao = gameObject.GetComponent<Animator>();
        gamemanager = GameObject.Find("Tabuleiro").GetComponent<GameManager>();
    }

    private void Update()
    {
        if (casa_atual != casa_final)
        {
            // posicao_casa is this pawn's own offset, so pawns on the same square stand side by
            // side.
            prox_casa = CoordenadasCasa(gamemanager.casinhas[(casa_atual + 1) % 24].posicao);
            peao.transform.position = Vector3.MoveTowards(peao.transform.position, prox_casa, speed * Time.deltaTime);
            if (peao.transform.position == prox_casa)
            {
                // Squares 6, 12, 18 and 24 (index 0) are the board corners, where the turn
                // animation plays.
                if ((casa_atual + 1) == 6 || (casa_atual + 1) == 12 || (casa_atual + 1) == 18 || (casa_atual + 1) == 24)
                {
                    animacao.SetTrigger("virou");
                }
                casa_atual = (casa_atual + 1) % 24;
            }
            animacao.SetTrigger("andar");
            andando = true;
        }
        else
        {
            // andando is true only on the first still frame after a walk, so Parou fires once per
            // move.
            if (andando)
                gamemanager.Parou(casa_atual);
            animacao.SetTrigger("parar");
            andando = false;
        }
    }

    Vector3 CoordenadasCasa(Vector3 posicao)
    {
        return new Vector3(posicao.x + posicao_casa.x, posicao.y + posicao_casa.y);
    }

    public void SetPosicao(Vector3 posicao)
    {
        posicao_casa = posicao;
    }

    public void Mover(int numero)
    {
        // Wraps past the start: a target of 22 plus a roll of 5 gives 3, walked through 23, 0, 1
        // and 2.
        casa_final = (casa_final + numero) % 24;
    }
}
