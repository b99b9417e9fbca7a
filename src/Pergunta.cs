/// <summary>
/// Plain record for one question as read from the database.
/// </summary>
public class Pergunta
{
    public string Id;
    public string pergunta;
    public string[] respostas;
    public int respostaCerta;
    public bool perguntaAnexada;
}
