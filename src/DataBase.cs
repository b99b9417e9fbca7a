/*
 * Opens a SQLite file connection at Start, creates the question table if it is absent, and keeps
 * one command that PegarPergunta reuses for every lookup, so Start must run before any question is
 * fetched.
 */
using UnityEngine;
using System.Data;
using Mono.Data.SqliteClient;
public class DataBase : MonoBehaviour
{
    private string url = "URI=file:Perguntas.db";
	private IDbCommand comando;
    void Start()
    {
        SqliteConnection conexao = new SqliteConnection(url);
        comando = conexao.CreateCommand();
        conexao.Open();
        string query = "CREATE TABLE IF NOT EXISTS Perguntas (Id TEXT, Pergunta TEXT, Respostas INTEGER, LetraA TEXT, LetraB TEXT, LetraC TEXT, Correta INTEGER, Anexada INTEGER)";
        comando.CommandText = query;
        comando.ExecuteNonQuery();
    }
    public Pergunta PegarPergunta(string Id)
    {
        Pergunta item = new Pergunta();
        string select = "SELECT Pergunta, Respostas, LetraA, LetraB, LetraC, Correta, Anexada FROM Perguntas WHERE Id = :id;";
        comando.CommandText = select;
        // The command is shared between calls, so the previous id parameter is cleared before the
        // new one is bound.
        comando.Parameters.Clear();
        IDbDataParameter parametro = comando.CreateParameter();
        parametro.ParameterName = ":id";
        parametro.Value = Id;
        comando.Parameters.Add(parametro);
        IDataReader reader = comando.ExecuteReader();
        while (reader.Read())
        {
            item.Id = Id;
            item.pergunta= reader.GetString(0);
            // Respostas says how many of LetraA to LetraC (columns 2 to 4) are used; 2 reads only
            // LetraA and LetraB.
            int num=reader.GetInt32(1);
            item.respostas = new string[num];
            for (int i=0;i<num;i++)
            {
                item.respostas[i] = reader.GetString(i + 2);
            }
            item.respostaCerta= reader.GetInt32(5);
            item.perguntaAnexada = (reader.GetInt32(6) != 0);

        }
        reader.Close();
        // With no matching row the loop never runs and the returned Pergunta keeps null fields.
        return item;
    }
    void Update()
    {
        
    }
}
