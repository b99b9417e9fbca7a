// The host's part of the engine (what the Unity player does): builds the two scenes in code, runs
// frames, turns typed lines into clicks and prints the visible screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Hospedeiro
{
    /// <summary>
    /// Keys are matched by value, since Color is a record struct. White maps to an empty suffix, so
    /// white is never printed. A colour that is not listed here makes the lookups in Escrever throw
    /// KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<Color, string> cores = new Dictionary<Color, string>
    {
        [Color.red] = " vermelho", [Color.blue] = " azul", [Color.green] = " verde", [Color.gray] = " cinza",
        [Color.cyan] = " ciano", [Color.yellow] = " amarelo", [Color.white] = ""
    };

    static void Main()
    {
        bool fim = false;
        // Application.Quit, raised by the game's exit buttons, sets fim. The loop then stops after
        // the current line, and the screen is not printed again.
        Application.quitting += () => fim = true;
        Iniciar();
        Console.Write(Tela());
        string linha;
        // ReadLine gives null at the end of input, which also ends the run.
        while (!fim && (linha = Console.ReadLine()) != null)
        {
            // Echoing the typed line makes the output a transcript: each input is followed by the
            // screen it produced.
            Console.WriteLine("> " + linha);
            Executar(linha);
            if (!fim)
                Console.Write(Tela());
        }
    }

    /// <summary>
    /// Loads the first scene, the menu, and runs its first second.
    /// </summary>
    public static void Iniciar()
    {
        // This must be set before LoadScene, because LoadScene calls construirCena to build the
        // named scene.
        Motor.construirCena = ConstruirCena;
        SceneManager.LoadScene("EscolhaEquipes");
        // The first frame runs Start on every new behaviour, so the menu's state is set before the
        // first screen is printed.
        Quadros(1);
    }

    /// <summary>
    /// One typed line: a path clicks or sets that object, "esperar N" lets N seconds pass; then frames
    /// of 1/50 s run for at least a second and until no pawn walks.
    /// </summary>
    public static void Executar(string linha)
    {
        // Only the first space splits the line, so a value may itself contain spaces. For example,
        // "Canvas/Config/InputField 30" gives the path "Canvas/Config/InputField" and the value
        // "30".
        string[] partes = linha.Trim().Split(' ', 2);
        string valor = partes.Length > 1 ? partes[1] : "";
        try
        {
            if (partes[0] == "esperar")
                Quadros(float.Parse(valor, CultureInfo.InvariantCulture));
            else
                Acionar(partes[0], valor);
        }
        catch (Exception e)
        {
            // A bad number or a missing object is logged like a script error. The frames below
            // still run.
            Debug.LogException(e);
        }
        // Frames run after every line, even after a failed one, so "esperar 0" just means one
        // second plus the time any pawn is still walking.
        Quadros(1);
    }

    static void Acionar(string caminho, string valor)
    {
        // Find walks only active objects. A panel pushed to z 1000 gives its children a nonzero z
        // too, so their buttons count as off screen and cannot be clicked.
        GameObject objeto = GameObject.Find(caminho);
        if (objeto == null || objeto.transform.position.z != 0)
        {
            Console.WriteLine(caminho + " não está na tela");
            return;
        }
        // The menu scene builds a root named Controle, and its slider and input field report their
        // changes to it.
        Controle controle = GameObject.Find("Controle")?.GetComponent<Controle>();
        if (objeto.GetComponent<Slider>() is Slider slider)
        {
            // The slider clamps into the 2..6 range set in ConstruirCena, so a value of 9 becomes
            // 6. A value that is not an integer throws FormatException, which Executar logs.
            slider.value = int.Parse(valor);
            controle.SetEquipes(slider);
        }
        else if (objeto.GetComponent<InputField>() is InputField entrada)
        {
            // The text is set before SetPontos runs, because SetPontos reads the number from the
            // field.
            entrada.text = valor;
            controle.SetPontos(entrada);
        }
        else if (objeto.GetComponent<Button>() is Button botao)
        {
            botao.onClick.Invoke();
        }
        else
        {
            // A click on the die, then the roll clip's event when the roll ends.
            objeto.SendMessage("OnMouseDown");
            // A second of frames passes between the click and the end-of-roll message. Whatever
            // the click started therefore runs its Update calls before DadoRolado.
            Quadros(1);
            objeto.SendMessage("DadoRolado");
        }
    }

    static void Quadros(float segundos)
    {
        // Each step is 0.02 s, so one second is about 50 frames. After the time is up, the loop
        // keeps going as long as any pawn under a scene root has andando set. Prefabs are not
        // roots, so the prefab pawn's Mov is never counted.
        for (float t = 0; t < segundos || Motor.raizes.Any(g => g.GetComponentsInChildren<Mov>().Any(m => m.andando)); t += .02f)
        {
            Motor.Quadro(.02f);
        }
    }

    static void ConstruirCena(string nome)
    {
        if (nome == "EscolhaEquipes")
        {
            GameObject canvas = Objeto("Canvas", null, typeof(Canvas));
            Objeto("Exit", canvas, typeof(Button));
            GameObject menu = Objeto("Menu", canvas);
            Objeto("Sair", menu, typeof(Button));
            GameObject novoJogo = Objeto("NovoJogo", menu, typeof(Button));
            GameObject config = Objeto("Config", canvas);
            Slider slider = Objeto("Slider", config, typeof(Slider)).GetComponent<Slider>();
            slider.minValue = 2;
            slider.maxValue = 6;
            slider.value = 2;
            Objeto("InputField", config, typeof(InputField)).GetComponent<InputField>().text = "100";
            Text texto = Objeto("Text", config, typeof(Text)).GetComponent<Text>();
            texto.text = "2 Equipes";
            Button jogar = Objeto("Jogar", config, typeof(Button)).GetComponent<Button>();
            // Config starts inactive, so paths under Canvas/Config cannot be found or clicked
            // until it is shown.
            config.SetActive(false);
            Controle controle = Objeto("Controle", null, typeof(Controle)).GetComponent<Controle>();
            controle.texto = texto;
            controle.config = config;
            controle.novoJogo = novoJogo;
            controle.menu = menu;
            jogar.onClick.AddListener(controle.Botao);
        }
        else if (nome == "Jogo")
        {
            // GameManager, DataBase and Tabuleiro share one root named Tabuleiro, which is how
            // other code finds them with one path.
            GameManager gm = Objeto("Tabuleiro", null, typeof(GameManager), typeof(DataBase), typeof(Tabuleiro)).GetComponent<GameManager>();
            gm.peao_prefab = Prefab("Peao", typeof(Renderer), typeof(Animator), typeof(Mov));
            gm.peao_prefab.GetComponent<Mov>().speed = 10;
            gm.hud_prefab = Prefab("HUD", typeof(RectTransform), typeof(Image));
            Objeto("Foco", gm.hud_prefab, typeof(Image));
            Objeto("Nome", gm.hud_prefab, typeof(Text));
            Objeto("Pontos", gm.hud_prefab, typeof(Text));
            gm.mult_prefab = Prefab("Bonus", typeof(Renderer));
            Objeto("Dado", null, typeof(Dado), typeof(Animator));
            GameObject canvas = Objeto("Canvas", null, typeof(Canvas));
            Objeto("Exit", canvas, typeof(Button));
            GameObject anuncio = Objeto("Anuncio", canvas);
            Objeto("Image", anuncio, typeof(Image));
            Objeto("Button", anuncio, typeof(Button));
            GameObject pergunta = Objeto("Pergunta", canvas);
            Objeto("Pergunta", pergunta, typeof(Text));
            Objeto("Text", Objeto("Image", pergunta, typeof(Image)), typeof(Text));
            foreach (string opcao in new[] { "OpcaoA", "OpcaoB", "OpcaoC" })
            {
                Objeto("Text", Objeto(opcao, pergunta, typeof(Image), typeof(Button)), typeof(Text));
            }
            Objeto("Button", pergunta, typeof(Button));
            GameObject vitoria = Objeto("WinScreen", canvas);
            Objeto("Button", vitoria, typeof(Button));
            // The three panels start hidden, pushed to z 1000.
            foreach (GameObject painel in new[] { anuncio, pergunta, vitoria })
            {
                // Both Tela and Acionar treat any object with nonzero z as hidden.
                painel.transform.position = new Vector3(0, 0, 1000);
            }
        }
    }

    /// <summary>
    /// The new object first joins the scene roots. SetParent then moves it under the parent and
    /// keeps its world position.
    /// </summary>
    static GameObject Objeto(string nome, GameObject pai, params Type[] componentes)
    {
        var objeto = new GameObject(nome, componentes);
        if (pai != null)
            objeto.transform.SetParent(pai.transform);
        return objeto;
    }

    /// <summary>
    /// A prefab lives outside the scene: scripts only copy it.
    /// </summary>
    static GameObject Prefab(string nome, params Type[] componentes)
    {
        GameObject prefab = Objeto(nome, null, componentes);
        // Once off the root list, the prefab is not drawn, updated, found or counted as a walking
        // pawn.
        Motor.raizes.Remove(prefab);
        return prefab;
    }

    /// <summary>
    /// The visible objects, indented under their parents: texts in quotes, sprites, colours other than
    /// white, buttons, and where pawns and markers stand. Inactive objects, disabled images and panels
    /// at z other than 0 are hidden.
    /// </summary>
    public static string Tela()
    {
        var tela = new StringBuilder();
        foreach (GameObject raiz in Motor.raizes)
        {
            Escrever(raiz, "", tela);
        }
        return tela.ToString();
    }

    static void Escrever(GameObject objeto, string recuo, StringBuilder tela)
    {
        Image imagem = objeto.GetComponent<Image>();
        // Four cases are left out, and leaving an object out also hides its children: an inactive
        // object, one off the z 0 plane, one with a disabled image, and a leaf whose only
        // component is its Transform (a child would add another Transform).
        if (!objeto.activeSelf || objeto.transform.position.z != 0 || imagem?.enabled == false || objeto.GetComponentsInChildren<Component>().Length == 1)
            return;
        tela.Append(recuo + objeto.name);
        if (objeto.GetComponent<Renderer>() is Renderer renderer)
            tela.Append(FormattableString.Invariant($" ({objeto.transform.position.x:0.##;-0.##;0}, {objeto.transform.position.y:0.##;-0.##;0})") + cores[renderer.material.color]);
        if (imagem != null)
            tela.Append(imagem.sprite != null ? " " + imagem.sprite.name : cores[imagem.color]);
        if (objeto.GetComponent<Text>() is Text texto)
            tela.Append(" \"" + texto.text + "\"");
        if (objeto.GetComponent<Slider>() is Slider slider)
            tela.Append(" " + slider.value);
        if (objeto.GetComponent<InputField>() is InputField entrada)
            tela.Append(" \"" + entrada.text + "\"");
        if (objeto.GetComponent<Button>() != null)
            tela.Append(" [botão]");
        tela.AppendLine();
        // Each level of children is indented by two more spaces.
        foreach (Transform filho in objeto.transform)
        {
            Escrever(filho.gameObject, recuo + "  ", tela);
        }
    }
}
