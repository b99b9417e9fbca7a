using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// A board square: its world position and the score multiplier, 1 normally or 2 on bonus squares.
/// </summary>
public class Casinha
{
    public readonly Vector3 posicao;
    public readonly int multiplicador;
    public Casinha(float x, float y, int mult = 1)
    {
        posicao.x= x;
        posicao.y= y;
        multiplicador= mult;
    }
    /// <summary>
    /// Picks an id not yet in perguntas and records it there, so no question repeats; once every id
    /// is used, the list starts over.
    /// </summary>
    public string RandomId(List<string> perguntas)
    {
        // Every id, img1 to img17, has been asked: the list starts over.
        if (perguntas.Count >= 17)
            perguntas.Clear();
        bool teste= true;
        string id="";
        while(teste)
        {
            // Range excludes 3, so the "vid" branch is never taken.
            int r2= Random.Range(1, 3);
            if (r2 == 1 || r2 == 2)
            {
                id = "img";
                id += Random.Range(1, 18);
            }
            else
            {
                id = "vid";
                id += Random.Range(1, 10);
            }
            teste = false;
            foreach (string prg in perguntas)
            {
                if (id == prg)
                {
                    teste = true;
                }
            }
        }
        perguntas.Add(id);
        return id;
    }
}
