/*
 * Main-menu controller: Start sets the defaults of two teams and a 100-point goal, wires both quit
 * buttons, and makes the new-game button swap the menu panel for the settings panel. The settings
 * callbacks write team count and goal into static fields, which outlive the load of the "Jogo"
 * scene, where GameManager reads them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class Controle : MonoBehaviour
{
    public static int equipes;
    public static int pontos;
    public Text texto;
    public GameObject config;
    public GameObject novoJogo;
    public GameObject menu;
    void Start()
    {
        equipes = 2;
        pontos = 100;
        GameObject.Find("Canvas/Exit").GetComponent<Button>().onClick.AddListener(() => { Application.Quit(); });
        GameObject.Find("Canvas/Menu/Sair").GetComponent<Button>().onClick.AddListener(() => { Application.Quit(); });
        novoJogo.GetComponent<Button>().onClick.AddListener(TaskOnClick);
    }

    void TaskOnClick()
    {
        menu.gameObject.SetActive(false);
        config.gameObject.SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    private void Atualizar()
    {
        texto.text = equipes + " Equipes";
    }

    public void SetEquipes(Slider slider)
    {
        equipes = (int)slider.value;
        Atualizar();
    }

    public void SetPontos(InputField input)
    {
        // Int32.Parse throws on empty or non-numeric text, so the goal only changes for a whole
        // number.
        pontos = Int32.Parse(input.text);
        Atualizar();
    }

    public void Botao()
    {
        SceneManager.LoadScene("Jogo");
    }
}
