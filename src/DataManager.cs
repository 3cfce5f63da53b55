/*
 * Holds the money, the current character ID (1 until something sets it) and, once Awake runs, the
 * IDs from 1 to 31 whose ObscuredPrefs value under that number's key is 1, in ascending order.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DataManager : MonoBehaviour
{
    private const int CHARACTER_COUNT = 31;

    public static DataManager Instance { set; get; }

    public long Money { set; get; }
    public long CurCharacterID { set; get; } = 1;

    public List<int> characterList;

    private void Awake()
    {
        Instance = GetComponent<DataManager>();

        characterList = new List<int>();
        for (int i = 1; i <= CHARACTER_COUNT; ++i)
        {
            if (ObscuredPrefs.GetInt(i.ToString()) == 1)
            {
                characterList.Add(i);
            }
        }
    }
}
