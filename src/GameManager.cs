/*
 * Runs a match. Start builds teams and board from the menu settings and highlights team 0. When a
 * pawn stops, Parou hides the HUDs and shows an ad. While the pergunta flag is set, Update runs a
 * 45-second answer clock, and Respondeu scores and colours the chosen option. Fechar closes the
 * question, restores the HUDs, checks the goal and passes the turn to the next team.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Threading;
using System.Globalization;
using UnityEngine.SceneManagement;


public class GameManager : MonoBehaviour
{
    [HideInInspector]
    public Casinha[] casinhas;
    public GameObject peao_prefab;
    public GameObject hud_prefab;
    public GameObject mult_prefab;
    public bool pergunta;
    int num_peoes;
    Equipe[] equipes;
    int equipe_atual;
    
    /// <summary>
    /// timer[0] counts seconds since the question opened; timer[1] holds the timer[0] value at the
    /// moment of answering, 0 meaning no answer yet.
    /// </summary>
    float[] timer= new float[2];
    // Start is called before the first frame update
    void Start()
    {
        // Fixes the thread culture to en-US so floats are written and parsed with a dot, which the
        // follow-up ids built in Tabuleiro.Anexo rely on.
        Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
        num_peoes = Controle.equipes;
        equipes = Tabuleiro.DefinirEquipes(num_peoes, peao_prefab, hud_prefab);
        casinhas = Tabuleiro.DefinirCasinhas(mult_prefab);
        GameObject.Find("Canvas/Exit").GetComponent<Button>().onClick.AddListener(() => { Application.Quit(); });
        equipes[equipe_atual].Foco = true;
        pergunta= false;
    }

    // Update is called once per frame
    void Update()
    {
        if(pergunta)
        {
            timer[0]+= Time.deltaTime;
            GameObject.Find("Canvas/Pergunta/Image").GetComponent<Image>().fillAmount = (45-timer[0])/45;
            GameObject.Find("Canvas/Pergunta/Image/Text").GetComponent<Text>().text = (45 - (int)timer[0]).ToString();
            // The extra half second lets the countdown show 0 before the question closes.
            if (timer[0]> 45.5)
            {
                Fechar();
            }
            if (timer[1]!=0)
            {
                // Closes half a second after an answer so the green or red colour stays visible:
                // answered at 12.3 s, it closes once timer[0] reaches 12.8.
                if(timer[1]+0.5 <= timer[0])
                    Fechar();
            }
        }
        else
        {
            timer[0] = 0;
        }
    }
    public GameObject GetPeao()
    {
        return equipes[equipe_atual].peao;
    }
    public void Parou(int casa)
    {
        Tabuleiro.OcultarHUDs(equipes, true);
        Tabuleiro.MostrarAnuncio(casinhas[casa]);
    }
    public void Respondeu(bool resposta, int botao, int mult=1)
    {
        if (resposta)
        {
            equipes[equipe_atual].AddPontos(10 * mult);
        }
        else
        {
            // A miss costs 10 × (mult − 1), so nothing on a normal square and 10 on a doubled one.
            // The score is then clamped at zero: 5 points minus 10 leaves 0.
            equipes[equipe_atual].AddPontos(-10*(mult-1));
            if(equipes[equipe_atual].Pontos<0)
            {
                equipes[equipe_atual].AddPontos(-equipes[equipe_atual].Pontos);
            }   
        }
        timer[1] = timer[0];
        switch (botao)
        {
            case 0:
                GameObject.Find("Canvas/Pergunta/OpcaoA").GetComponent<Image>().color = (resposta) ? Color.green : Color.red;
                break;
            case 1:
                GameObject.Find("Canvas/Pergunta/OpcaoB").GetComponent<Image>().color = (resposta) ? Color.green : Color.red;
                break;
            case 2:
                GameObject.Find("Canvas/Pergunta/OpcaoC").GetComponent<Image>().color = (resposta) ? Color.green : Color.red;
                break;
        }
    }

    private void Fechar()
    {
        var hud= GameObject.Find("Canvas/Pergunta");
        // Panels are hidden by pushing them to z 1000 instead of deactivating them.
        hud.transform.position = new Vector3(hud.transform.position.x, hud.transform.position.y, 1000);
        pergunta = false;
        timer[1] = 0;
        equipes[equipe_atual].ProxJogador();
        Tabuleiro.OcultarHUDs(equipes, false);
        if(equipes[equipe_atual].Pontos>= Controle.pontos)
        {
            Encerrar();
        }
        equipes[equipe_atual].Foco = false;
        // The turn passes in team order and wraps from the last team back to team 0.
        equipe_atual = (equipe_atual + 1) % num_peoes;
        equipes[equipe_atual].Foco = true;
    }

    private void Encerrar()
    {
        GameObject hud= GameObject.Find("Canvas/WinScreen");
        hud.transform.position = new Vector3(hud.transform.position.x, hud.transform.position.y, 0);
        Tabuleiro.OcultarHUDs(equipes, true);
        equipes[equipe_atual].hud.SetActive(true);
        equipes[equipe_atual].hud.transform.position = new Vector3(0, 0.75f);
        GameObject.Find("Canvas/WinScreen/Button").GetComponent<Button>().onClick.AddListener(() => { SceneManager.LoadScene("EscolhaEquipes"); });
    }
    
    
}
