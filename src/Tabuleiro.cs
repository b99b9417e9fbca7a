/*
 * Static helpers that set up a match and drive the ad and question panels. DefinirCasinhas lays
 * out the ring of squares, and DefinirEquipes builds the pawns and HUDs. When a pawn stops,
 * MostrarAnuncio shows an image; its button calls MostrarPergunta, which loads the question with
 * the same id and wires the answer buttons to GameManager. The asked ids and the follow-up flag
 * are static, so they last across calls and scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Tabuleiro : MonoBehaviour
{
    /// <summary>
    /// Ids already shown, shared with Casinha.RandomId so that questions do not repeat until the
    /// list is cleared.
    /// </summary>
    static List<string> perguntasfeitas = new List<string>();
    static Color[] colors = new Color[] { Color.red, Color.blue, Color.green, Color.gray, Color.cyan, Color.yellow };
    static int peaopos= 0;
    /// <summary>
    /// Set when the last question was marked as having a follow-up; the next ad then uses the
    /// follow-up's id instead of a random one.
    /// </summary>
    static bool attach= false;

    public static Casinha[] DefinirCasinhas(GameObject mult_prefab)
    {
        Casinha[] casinhas = new Casinha[24];
        float x = 0;
        float y = 0;
        int[] pos_mult = new int[8];
        for(int i=0;i<8;i++)
        {
            // Eight independent draws from 0–23; duplicates can occur, so between one and eight
            // squares are doubled.
            pos_mult[i] = Random.Range(0, 24);
        }
        // Walks the ring clockwise from the bottom-left corner (-9, -9), three units per square:
        // indexes 1–6 climb to y 9, 7–12 move right to x 9, 13–18 drop to y -9, and 19–23 move
        // left to x -6, so index 23 sits next to index 0.
        for (int i = 0; i < 24; i++)
        {
            int mult = 1;
            if (i == 0)
            {
                x = y = -9;
            }
            else if (i <= 6)
            {
                y += 3;
            }
            else if (i <= 12)
            {
                x += 3;
            }
            else if (i <= 18)
            {
                y -= 3;
            }
            else if (i <= 23)
            {
                x -= 3;
            }
            for(int j=0;j<8;j++)
            {
                if (i == pos_mult[j])
                {
                    mult = 2;
                }
            }
            if (mult == 2)
            {
                GameObject marcador = Instantiate(mult_prefab, new Vector3(x, y), Quaternion.identity);
                marcador.GetComponent<Renderer>().sortingOrder = 2;
            }
            casinhas[i] = new Casinha(x, y, mult);
        }
        return casinhas;
    }

    public static Equipe[] DefinirEquipes(int num_peoes, GameObject peao_prefab, GameObject hud_prefab, int qtd=0)
    {
        Equipe[] equipes= new Equipe[num_peoes];
        Canvas canvas= GameObject.Find("Canvas").GetComponent<Canvas>();
        GameObject[] peoes= DefinirPeoes(num_peoes, peao_prefab);
        GameObject[] hud= DefinirHUDs(num_peoes, hud_prefab,canvas);
        for (int i = 0; i < num_peoes; i++)
        {
            equipes[i] = new Equipe("Equipe "+(i+1), peoes[i], hud[i], qtd);
        }
        return equipes;
    }

    public static void MostrarAnuncio(Casinha casinha)
    {
        string id;
        var anuncio= GameObject.Find("Canvas/Anuncio");
        anuncio.transform.position = new Vector3(anuncio.transform.position.x, anuncio.transform.position.y, 0);
        var img= GameObject.Find("Canvas/Anuncio/Image");
        if(!attach)
            id = casinha.RandomId(perguntasfeitas);
        else
            id = Anexo(perguntasfeitas[perguntasfeitas.Count - 1]);
        Sprite sprite= Resources.Load<Sprite>(id);
        img.GetComponent<Image>().sprite = sprite;
        Debug.Log(id);
        Button botao= GameObject.Find("Canvas/Anuncio/Button").GetComponent<Button>();
        // The same button is rewired at every stop, so old listeners are removed first; otherwise
        // closures holding earlier squares and ids would fire as well.
        botao.onClick.RemoveAllListeners();
        botao.onClick.AddListener(()=> 
        {
            anuncio.transform.position = new Vector3(anuncio.transform.position.x, anuncio.transform.position.y, -1000);
            var gm= GameObject.Find("Tabuleiro").GetComponent<GameManager>();
            // With no question open, the button opens the question for this id. During a question,
            // the player reached the image from the question panel's own button, so that panel is
            // brought back.
            if(!gm.pergunta)
            {
                MostrarPergunta(casinha, id);
            }
            else
            {
                var objrsp= GameObject.Find("Canvas/Pergunta");
                objrsp.transform.position = new Vector3(objrsp.transform.position.x, objrsp.transform.position.y, 0);
            }
        });
    }

    public static void MostrarPergunta(Casinha casinha, string id)
    {
        Pergunta pergunta = GameObject.Find("Tabuleiro").GetComponent<DataBase>().PegarPergunta(id);
        GameManager gm = GameObject.Find("Tabuleiro").GetComponent<GameManager>();
        // Records whether the next ad must show this question's follow-up.
        attach = (pergunta.perguntaAnexada);
        var hud= GameObject.Find("Canvas/Pergunta");
        hud.transform.position = new Vector3(hud.transform.position.x, hud.transform.position.y, 0);
        gm.pergunta = true;
        GameObject.Find("Canvas/Pergunta/OpcaoA").GetComponent<Image>().color = Color.white;
        GameObject.Find("Canvas/Pergunta/OpcaoB").GetComponent<Image>().color = Color.white;
        GameObject.Find("Canvas/Pergunta/OpcaoC").GetComponent<Image>().color = Color.white;
        Button[] botoes = new Button[4];
        botoes[0]= GameObject.Find("Canvas/Pergunta/OpcaoA").GetComponent<Button>();
        botoes[1] = GameObject.Find("Canvas/Pergunta/OpcaoB").GetComponent<Button>();
        botoes[2] = GameObject.Find("Canvas/Pergunta/OpcaoC").GetComponent<Button>();
        botoes[3] = GameObject.Find("Canvas/Pergunta/Button").GetComponent<Button>();
        botoes[0].onClick.RemoveAllListeners();
        botoes[0].onClick.AddListener(() => { gm.Respondeu(pergunta.respostaCerta==0, 0, casinha.multiplicador); });
        botoes[1].onClick.RemoveAllListeners();
        botoes[1].onClick.AddListener(() => { gm.Respondeu(1==pergunta.respostaCerta, 1, casinha.multiplicador); });
        botoes[2].onClick.RemoveAllListeners();
        // Option C gets a listener only for three-answer questions; with two answers, a click on
        // it does nothing.
        if(pergunta.respostas.Length==3)
            botoes[2].onClick.AddListener(() => { gm.Respondeu(2==pergunta.respostaCerta, 2, casinha.multiplicador); });
        botoes[3].onClick.RemoveAllListeners();
        // Lets the player look at the ad image again mid-question; the timer keeps running because
        // gm.pergunta stays true.
        botoes[3].onClick.AddListener(() =>
        {
            hud.transform.position = new Vector3(hud.transform.position.x, hud.transform.position.y, -1000);
            var anuncio= GameObject.Find("Canvas/Anuncio");
            anuncio.transform.position = new Vector3(anuncio.transform.position.x, anuncio.transform.position.y, 0);
        });
        GameObject.Find("Canvas/Pergunta/Pergunta").GetComponent<Text>().text = pergunta.pergunta;
        GameObject.Find("Canvas/Pergunta/OpcaoA/Text").GetComponent<Text>().text = pergunta.respostas[0];
        GameObject.Find("Canvas/Pergunta/OpcaoB/Text").GetComponent<Text>().text = pergunta.respostas[1];
        if (pergunta.respostas.Length == 3)
        {
            GameObject.Find("Canvas/Pergunta/OpcaoC/Text").GetComponent<Text>().text = pergunta.respostas[2];
        }
        else
        {
            GameObject.Find("Canvas/Pergunta/OpcaoC/Text").GetComponent<Text>().text = "";
        }
    }

    private static GameObject[] DefinirPeoes(int num_peoes, GameObject peao_prefab)
    {
        GameObject[] peoes= new GameObject[num_peoes];
        peaopos= 0;
        var posicoes= DefinirPosicoes(num_peoes);
        for (int i = 0; i < num_peoes; i++)
        {
            peoes[i]= NovoPeao(posicoes[i], peao_prefab);
            peoes[i].GetComponent<Renderer>().sortingOrder = 2;
        }
        return peoes;
    }

    public static void OcultarHUDs(Equipe[] equipes, bool ocultar)
    {
        for(int i=0, len=equipes.Length;i<len;i++)
        {
            equipes[i].hud.SetActive(!ocultar);
        }
    }

    private static GameObject[] DefinirHUDs(int num_peoes, GameObject hud_prefab, Canvas canvas)
    {
        GameObject[] hud = new GameObject[num_peoes];
        for (int i = 0; i < num_peoes; i++)
        {
            hud[i]= Instantiate(hud_prefab);
            RectTransform rt= hud[i].GetComponent<RectTransform>();
            rt.SetParent(canvas.transform);
            rt.localScale = new Vector3(1, 1, 1);
            // HUDs stack down the canvas 60 units apart (team 0 at y 170, team 2 at y 50), and HUD
            // i takes colour i from the shared array.
            rt.localPosition = new Vector3(-330, 170 - 60 * i);
            hud[i].GetComponentInChildren<Image>().color = colors[i];
        }
        return hud;
    }

    private static List<Vector3> DefinirPosicoes(int num, float y=0)
    {
        List<Vector3> posicoes = new List<Vector3>();
        // One to three pawns stand in one row centred on x 0; three give x 1, 0 and -1.
        if (num >= 1 && num <= 3)
        {
            for (int i = num - 1; i >= 0; i--)
            {
                posicoes.Add(new Vector3(i - (num - 1) / 2f, y));
            }
        }
        else if (num <= 6)
        {
            // Four to six pawns split into two rows at y 0.5 and -0.5, with the smaller half on
            // top: five give two above and three below. Any other count gives an empty list.
            posicoes.AddRange(DefinirPosicoes((int)System.Math.Floor(num / 2f), .5f));
            posicoes.AddRange(DefinirPosicoes((int)System.Math.Ceiling(num / 2f), -.5f));

        }
        return posicoes;
    }

    private static GameObject NovoPeao(Vector3 posicao, GameObject peao_prefab)
    {
        // Pawns start on square 0 at (-9, -9) plus their offset, the same offset Mov adds on every
        // later square.
        GameObject peao = Instantiate(peao_prefab, new Vector3(-9 + posicao.x, -9 + posicao.y), Quaternion.identity);
        peao.GetComponent<Mov>().SetPosicao(posicao);
        // peaopos restarts at 0 in each game, so each pawn takes the colour of its team's HUD.
        peao.GetComponent<Renderer>().material.color = colors[peaopos];
        peaopos++;
        return peao;
    }
    private static string Anexo(string Id)
    {
        // Keeps the three-letter prefix and adds 0.1 to the number after it, so "img5" becomes
        // "img5.1".
        float i=float.Parse(Id.Substring(3, Id.Length - 3))+0.1f;
        return Id.Substring(0, 3)+i;
    }
}
