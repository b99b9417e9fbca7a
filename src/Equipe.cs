/*
 * Holds a team's score, pawn, HUD and member names. AttHUD writes the name and score into the
 * HUD's first two Text children, and AddPontos calls it on every change. Foco turns the HUD's
 * second Image on or off to mark the team whose turn it is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Equipe
{
    public int Pontos { get { return pontos; } }
    public bool Foco {set { hud.GetComponentsInChildren<Image>()[1].enabled= value; } }
    private int pontos;
    private int jogador;
    public readonly string nome="";
    public readonly GameObject peao= new GameObject();
    public readonly List<string> integrantes= new List<string>();
    public readonly GameObject hud= new GameObject();
    public Equipe(string nome, GameObject peao, GameObject hud, int num_int = 0)
    {
        this.nome= nome;
        this.peao= peao;
        this.hud= hud;
        AttHUD();
        Foco = false;
        if (num_int>0)
        {
            for(int i=0;i<num_int;i++)
            {
                integrantes.Add("Aluno "+(i+1));
            }
        }
    }
    public void AttHUD()
    {
        Text[] txt= hud.GetComponentsInChildren<Text>();
        txt[0].text= nome;
        txt[1].text= pontos+" pontos";
    }
    public void AddPontos(int pontos)
    {
        this.pontos+= pontos;
        AttHUD();
    }
    public void ProxJogador()
    {
        // Cycles through members: with three, index 2 wraps to 0; with none it stays 0.
        jogador= ((integrantes.Count==0) ? 0 : ((jogador + 1) % integrantes.Count));
    }
}
