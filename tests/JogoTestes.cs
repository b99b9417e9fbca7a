/*
 * Plays both scenes through Hospedeiro.Executar, or by calling the game's methods directly, and
 * checks the results in the stub engine's scene roots, component fields and panel z positions.
 * Most tests start afresh with Hospedeiro.Iniciar, which clears the roots and rebuilds the menu.
 * Helpers find objects by path, move the current pawn without rolling, answer the shown question
 * from the DataBase's data, and read the HUD texts and focus images. A panel counts as shown at z
 * 0 and as hidden otherwise.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts keep their state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scenes that example/ builds, line by line as a player types them.
/// </summary>
public class JogoTestes
{
    /// <summary>
    /// Both live on the Tabuleiro root, which only the Jogo scene builds.
    /// </summary>
    static GameManager Gm { get { return GameObject.Find("Tabuleiro").GetComponent<GameManager>(); } }
    static DataBase Banco { get { return GameObject.Find("Tabuleiro").GetComponent<DataBase>(); } }

    static T Achar<T>(string caminho)
    {
        return GameObject.Find(caminho).GetComponent<T>();
    }

    static float Z(string caminho)
    {
        return GameObject.Find(caminho).transform.position.z;
    }

    static void Linhas(params string[] linhas)
    {
        foreach (string linha in linhas)
        {
            Hospedeiro.Executar(linha);
        }
    }

    /// <summary>
    /// What the game printed to the console while the lines ran.
    /// </summary>
    static string Saida(params string[] linhas)
    {
        // Debug.Log writes to Console.Out, so swapping the writer captures what the game logs
        // while the lines run. Executar catches exceptions, so the old writer is put back.
        TextWriter antes = System.Console.Out;
        var saida = new StringWriter();
        System.Console.SetOut(saida);
        Linhas(linhas);
        System.Console.SetOut(antes);
        return saida.ToString().Trim();
    }

    static void NovoJogo(int equipes, int pontos = 100)
    {
        Hospedeiro.Iniciar();
        // The order matters: the Config panel stays inactive, and its paths unfindable, until
        // NovoJogo is clicked.
        Linhas("Canvas/Menu/NovoJogo", "Canvas/Config/Slider " + equipes, "Canvas/Config/InputField " + pontos, "Canvas/Config/Jogar");
    }

    /// <summary>
    /// The current pawn walks that many squares; returns the id of the picture shown where it stops.
    /// </summary>
    static string Andar(int casas)
    {
        // Mover is called directly, so the die is skipped and the step count is exact. The
        // "esperar 0" line runs frames until the pawn stops. The text returned is whatever the
        // game logged meanwhile, which the tests expect to be the picture id.
        Gm.GetPeao().GetComponent<Mov>().Mover(casas);
        return Saida("esperar 0");
    }

    /// <summary>
    /// Opens the question of the picture shown and clicks the right or a wrong option; returns it.
    /// </summary>
    static string Responder(bool certo)
    {
        Pergunta pergunta = Banco.PegarPergunta(Achar<Image>("Canvas/Anuncio/Image").sprite.name);
        // A wrong option is the one after the right one, wrapping around. For example, with three
        // answers and the right one at 2, option 0 (A) is clicked.
        int opcao = certo ? pergunta.respostaCerta : (pergunta.respostaCerta + 1) % pergunta.respostas.Length;
        Linhas("Canvas/Anuncio/Button", "Canvas/Pergunta/Opcao" + "ABC"[opcao]);
        return "Canvas/Pergunta/Opcao" + "ABC"[opcao];
    }

    static GameObject[] Huds()
    {
        // Iterating a Transform yields its children, so this gives the HUDs directly under Canvas,
        // in the order they were added.
        return GameObject.Find("Canvas").transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.name == "HUD").ToArray();
    }

    static string Pontos(int equipe)
    {
        // Index 1 is Pontos: the HUD itself has no Text, and its children come depth first as
        // Nome, then Pontos.
        return Huds()[equipe].GetComponentsInChildren<Text>()[1].text;
    }

    static bool Foco(int equipe)
    {
        // Index 0 is the HUD's own Image and index 1 is Foco's. The stub returns disabled
        // components too, so the list always has both.
        return Huds()[equipe].GetComponentsInChildren<Image>()[1].enabled;
    }

    static Vector3[] Peoes()
    {
        // Pawns are the scene roots that carry Mov. The prefab is not a root, so it is never
        // counted.
        return Motor.raizes.Where(g => g.GetComponent<Mov>() != null).Select(g => g.transform.position).ToArray();
    }

    [Fact]
    public void BancoCriaATabelaELePerguntasPorId()
    {
        // Clearing the roots leaves only this test's objects for Quadro to start.
        Motor.raizes.Clear();
        string pasta = Directory.GetCurrentDirectory();
        // The first DataBase runs Start inside a fresh empty folder. The original folder is
        // restored before the second DataBase starts.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        var vazio = new GameObject("Vazio", typeof(DataBase)).GetComponent<DataBase>();
        Motor.Quadro(0);
        Directory.SetCurrentDirectory(pasta);
        Assert.Null(vazio.PegarPergunta("img1").respostas);
        var banco = new GameObject("Banco", typeof(DataBase)).GetComponent<DataBase>();
        Motor.Quadro(0);
        Pergunta pergunta = banco.PegarPergunta("img3");
        Assert.Equal("Qual planeta é conhecido como planeta vermelho?", pergunta.pergunta);
        Assert.Equal(new[] { "Marte", "Vênus", "Júpiter" }, pergunta.respostas);
        Assert.Equal(0, pergunta.respostaCerta);
        Assert.True(pergunta.perguntaAnexada);
        Assert.Equal(new[] { "Amazonas", "São Francisco" }, banco.PegarPergunta("img12").respostas);
        Assert.Null(banco.PegarPergunta("img99").respostas);
    }

    [Fact]
    public void MenuAbreComDuasEquipesECemPontosESai()
    {
        // Zeroing the statics first shows that it is Iniciar, through Controle's Start, that sets
        // 2 and 100.
        Controle.equipes = Controle.pontos = 0;
        Hospedeiro.Iniciar();
        Assert.Equal(2, Controle.equipes);
        Assert.Equal(100, Controle.pontos);
        int saidas = 0;
        Action sair = () => saidas++;
        Application.quitting += sair;
        // Exit and Sair each raise quitting once, which gives 2. NovoJogo then deactivates the
        // Menu, so Find no longer reaches it.
        Linhas("Canvas/Exit", "Canvas/Menu/Sair", "Canvas/Menu/NovoJogo");
        Application.quitting -= sair;
        Assert.Equal(2, saidas);
        Assert.Null(GameObject.Find("Canvas/Menu"));
        Assert.NotNull(GameObject.Find("Canvas/Config/Jogar"));
    }

    [Fact]
    public void ConfiguracaoDefineEquipesEPontosERecusaPontosNaoNumericos()
    {
        Hospedeiro.Iniciar();
        Linhas("Canvas/Menu/NovoJogo", "Canvas/Config/Slider 4", "Canvas/Config/InputField 30", "Canvas/Config/InputField abc");
        Assert.Equal("4 Equipes", Achar<Text>("Canvas/Config/Text").text);
        Assert.Equal(4, Controle.equipes);
        Assert.Equal(30, Controle.pontos);
        // SetPontos is called directly because Executar would log the FormatException instead of
        // letting it reach Assert.Throws.
        Assert.Throws<FormatException>(() => Achar<Controle>("Controle").SetPontos(Achar<InputField>("Canvas/Config/InputField")));
        Assert.Equal(30, Controle.pontos);
        Linhas("Canvas/Config/Jogar");
        Assert.Equal(4, Peoes().Length);
    }

    [Fact]
    public void InicioPoePeoesHudsECasinhas()
    {
        NovoJogo(3);
        // Pawn i starts one unit further left, at x = -8 - i.
        Assert.Equal(new[] { new Vector3(-8, -9), new Vector3(-9, -9), new Vector3(-10, -9) }, Peoes());
        Color[] cores = { Color.red, Color.blue, Color.green };
        Assert.Equal(cores, Huds().Select(h => h.GetComponent<Image>().color));
        Assert.Equal(new[] { "Equipe 1", "0 pontos", "Equipe 3", "0 pontos" }, new[] { 0, 2 }.SelectMany(i => Huds()[i].GetComponentsInChildren<Text>().Select(t => t.text)));
        Assert.Equal(new[] { true, false, false }, new[] { 0, 1, 2 }.Select(Foco));
        Assert.Equal(24, Gm.casinhas.Length);
        Vector3[] bonus = Motor.raizes.Where(g => g.name == "Bonus").Select(g => g.transform.position).ToArray();
        Assert.InRange(bonus.Length, 1, 8);
        Assert.Equal(Gm.casinhas.Where(c => c.multiplicador == 2).Select(c => c.posicao), bonus);
    }

    [Fact]
    public void TabuleiroTemOsCantosEDuasFileirasDePeoes()
    {
        NovoJogo(5);
        // Corners at 0, 6, 12 and 18 put six squares on each side, three units apart.
        Assert.Equal(new[] { new Vector3(-9, -9), new Vector3(-9, 9), new Vector3(9, 9), new Vector3(9, -9) }, new[] { 0, 6, 12, 18 }.Select(i => Gm.casinhas[i].posicao));
        // With five pawns, the first two stand in the row at y -8.5 and the rest in the row at y
        // -9.5.
        Assert.Equal(new[] { -8.5f, -8.5f, -9.5f, -9.5f, -9.5f }, Peoes().Select(p => p.y));
    }

    [Fact]
    public void PeoesTomamAsCoresDasHudsEmJogosSeguidos()
    {
        // Playing several games in a row checks that state left in statics does not give pawns
        // colours other than their HUDs'.
        for (int jogo = 0; jogo < 4; jogo++)
        {
            NovoJogo(2);
            Color[] peoes = Motor.raizes.Where(g => g.GetComponent<Mov>() != null).Select(g => g.GetComponent<Renderer>().material.color).ToArray();
            Assert.Equal(Huds().Select(h => h.GetComponent<Image>().color), peoes);
        }
    }

    [Fact]
    public void DadoRolaEOPeaoParaNumaCasaMostrandoUmaFigura()
    {
        NovoJogo(2);
        // The die has no Slider, InputField or Button, so Acionar sends it OnMouseDown and then
        // DadoRolado.
        string id = Saida("Dado");
        Vector3 peao = Gm.GetPeao().transform.position;
        // The pawn stands half a unit right of one of squares 1..6, which covers every roll from 1
        // to 6.
        Assert.Contains(Enumerable.Range(1, 6), i => Gm.casinhas[i].posicao + new Vector3(.5f, 0) == peao);
        Assert.Equal(0, Z("Canvas/Anuncio"));
        Assert.Equal(id, Achar<Image>("Canvas/Anuncio/Image").sprite.name);
        Assert.All(Huds(), h => Assert.False(h.activeSelf));
    }

    [Fact]
    public void PeaoDaAVoltaParaUmaVezPorMovimentoEODadoEsperaAPergunta()
    {
        NovoJogo(2);
        // Twenty steps from square 0 reach square 20, two squares past corner 18 at (9, -9), so
        // (3, -9) plus the half unit. Six more steps give 26 mod 24 = 2, which is (-9, -3) plus
        // the half unit.
        Assert.Matches(@"^img[\d.]+$", Andar(20));
        Assert.Equal(new Vector3(3.5f, -9), Gm.GetPeao().transform.position);
        Assert.Matches(@"^img[\d.]+$", Andar(6));
        Assert.Equal(new Vector3(-8.5f, -3), Gm.GetPeao().transform.position);
        // While the question is open, clicking the die leaves the pawn where it is.
        Linhas("Canvas/Anuncio/Button", "Dado");
        Assert.Equal(new Vector3(-8.5f, -3), Gm.GetPeao().transform.position);
    }

    [Fact]
    public async Task RandomIdNaoRepeteERecomecaQuandoAcabam()
    {
        var feitas = new System.Collections.Generic.List<string>();
        // The loop draws 17 ids, and the assertion expects exactly img1..img17, each once.
        for (int i = 0; i < 17; i++)
        {
            new Casinha(0, 0).RandomId(feitas);
        }
        Assert.Equal(Enumerable.Range(1, 17).Select(i => "img" + i).OrderBy(s => s), feitas.OrderBy(s => s));
        // With every id already used, the next draw must return within five seconds, and the list
        // then holds only that new id.
        var recomeco = Task.Run(() => new Casinha(0, 0).RandomId(feitas));
        Assert.Same(recomeco, await Task.WhenAny(recomeco, Task.Delay(5000)));
        Assert.Equal(new[] { await recomeco }, feitas);
    }

    [Fact]
    public void PerguntaMostraTextoOpcoesERelogioEVoltaAFigura()
    {
        NovoJogo(2);
        Andar(1);
        Pergunta pergunta = Banco.PegarPergunta(Achar<Image>("Canvas/Anuncio/Image").sprite.name);
        Linhas("Canvas/Anuncio/Button");
        Assert.Equal(0, Z("Canvas/Pergunta"));
        Assert.NotEqual(0, Z("Canvas/Anuncio"));
        Assert.Equal(pergunta.pergunta, Achar<Text>("Canvas/Pergunta/Pergunta").text);
        // Answers are padded with "" to three entries, so a question with two answers leaves
        // option C's text empty.
        Assert.Equal(pergunta.respostas.Append("").Take(3), new[] { "A", "B", "C" }.Select(o => Achar<Text>("Canvas/Pergunta/Opcao" + o + "/Text").text));
        // Each line runs one second of frames. The clock reads 44 after opening and 42 two lines
        // later, so closing and reopening the question does not restart the countdown.
        Assert.Equal("44", Achar<Text>("Canvas/Pergunta/Image/Text").text);
        Linhas("Canvas/Pergunta/Button");
        Assert.Equal(0, Z("Canvas/Anuncio"));
        Assert.NotEqual(0, Z("Canvas/Pergunta"));
        Linhas("Canvas/Anuncio/Button");
        Assert.Equal(0, Z("Canvas/Pergunta"));
        Assert.Equal("42", Achar<Text>("Canvas/Pergunta/Image/Text").text);
    }

    [Fact]
    public void RespostaPontuaEPassaAVezETempoEsgotadoTambem()
    {
        NovoJogo(2);
        Andar(1);
        Assert.Equal(Color.green, Achar<Image>(Responder(true)).color);
        // Team 0 answered on square 1 and earns 10 times that square's multiplier.
        Assert.Equal(10 * Gm.casinhas[1].multiplicador + " pontos", Pontos(0));
        Assert.NotEqual(0, Z("Canvas/Pergunta"));
        Assert.All(Huds(), h => Assert.True(h.activeSelf));
        Assert.True(Foco(1));
        Andar(1);
        // Forty-six seconds outlast the clock, so the question closes, team 1 scores nothing, and
        // the turn returns to team 0.
        Linhas("Canvas/Anuncio/Button", "esperar 46");
        Assert.NotEqual(0, Z("Canvas/Pergunta"));
        Assert.Equal("0 pontos", Pontos(1));
        Assert.True(Foco(0));
    }

    [Fact]
    public void RespostaValeDezVezesOMultiplicadorEErroSoCustaNaCasaBonus()
    {
        NovoJogo(2);
        Action<int, bool, string> responder = (mult, certo, pontos) =>
        {
            // The question for img1 opens directly on a new square with the given multiplier;
            // "esperar 0" lets it appear. For img1, option B is the right one.
            Tabuleiro.MostrarPergunta(new Casinha(0, 0, mult), "img1");
            string opcao = "Canvas/Pergunta/Opcao" + (certo ? "B" : "A");
            Linhas("esperar 0", opcao);
            Assert.Equal(certo ? Color.green : Color.red, Achar<Image>(opcao).color);
            Assert.Equal(pontos, Pontos(0) + " " + Pontos(1));
        };
        // Turns alternate. Team 1's wrong answer on a bonus square leaves it at 0, while team 0
        // then loses 10 (20 to 10). Wrong answers at multiplier 1 change nothing.
        responder(2, true, "20 pontos 0 pontos");
        responder(2, false, "20 pontos 0 pontos");
        responder(2, false, "10 pontos 0 pontos");
        responder(1, true, "10 pontos 10 pontos");
        responder(1, false, "10 pontos 10 pontos");
    }

    [Fact]
    public void PerguntaAnexadaTrazASeguinteNaProximaParada()
    {
        NovoJogo(2);
        string id = Andar(1);
        // Wrong answers keep every score at 0 while the turns go by, for up to 40 stops, until a
        // picture with an attached question comes up.
        for (int i = 0; i < 40 && !Banco.PegarPergunta(id).perguntaAnexada; i++)
        {
            Responder(false);
            id = Andar(1);
        }
        Responder(false);
        Assert.Equal(id + ".1", Andar(1));
        Assert.Equal(id + ".1", Achar<Image>("Canvas/Anuncio/Image").sprite.name);
    }

    [Fact]
    public void VencedorVeATelaFinalENovoJogoComecaDoMenu()
    {
        // A target of 10 points means one right answer on square 1 wins the game.
        NovoJogo(2, 10);
        Andar(1);
        Responder(true);
        Assert.Equal(0, Z("Canvas/WinScreen"));
        Assert.Equal(new[] { true, false }, Huds().Select(h => h.activeSelf));
        Assert.Equal(new Vector3(0, .75f), Huds()[0].transform.position);
        // Playing again goes back through the menu, and the new game has only its own two pawns.
        Linhas("Canvas/WinScreen/Button", "Canvas/Menu/NovoJogo", "Canvas/Config/Jogar");
        Assert.Equal(2, Peoes().Length);
    }
}
