/*
 * Holds four answer texts and shuffles their display order. GenerateRandomOrder builds the index
 * table on first use, then runs a Fisher–Yates shuffle over it using cryptographic random bytes.
 * GetOrdered maps a display slot to its answer and needs the table to exist first.
 */
using UnityEngine;

[CreateAssetMenu]
public class Question : ScriptableObject
{
    public string Answer1;
    public string Answer2;
    public string Answer3;
    public string Answer4;

    [System.NonSerialized]
    internal int[] order;
    [System.NonSerialized]
    internal int drawedQuestion;

    internal void GenerateRandomOrder()
    {
        if (order == null)
        {
            order = new int[4];
            for (int i = 0; i < 4; ++i)
            {
                order[i] = i;
            }
        }

        System.Security.Cryptography.RNGCryptoServiceProvider provider = new System.Security.Cryptography.RNGCryptoServiceProvider();
        int n = order.Length;
        while (n > 1)
        {
            byte[] box = new byte[1];
            do provider.GetBytes(box);
            while (!(box[0] < n * (System.Byte.MaxValue / n)));
            int k = (box[0] % n);
            n--;
            int value = order[k];
            order[k] = order[n];
            order[n] = value;
        }
    }

    internal string GetOrdered(int i)
    {
        switch (order[i])
        {
            case 0:
                return Answer1;
            case 1:
                return Answer2;
            case 2:
                return Answer3;
            case 3:
                return Answer4;
            default: throw new System.InvalidOperationException();
        }
    }
}
