using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's saved values, kept in PlayerPrefs; the Is* flags live in memory only.
/// </summary>
public static class PlayerPrefsKey
{
    public static bool IsInChristmas = false;
    public static bool IsPlayFire = false;
    public static bool IsMouseOverUGUI = false;
    public static bool IsMouseOverUI = false;

    /// <summary>
    /// The next firework effect; past the last "FireWorks/Effect_N" resource it starts again at 0.
    /// </summary>
    public static int FireWorkIndex
    {
        get
        {
            int index = PlayerPrefs.GetInt("FireWorkIndex", 0);
            return Resources.Load("FireWorks/Effect_" + index) == null ? 0 : index;
        }
        set { PlayerPrefs.SetInt("FireWorkIndex", value); }
    }

    /// <summary>
    /// The room left for the dress room.
    /// </summary>
    public static PlayerStateManager.Room BeforeRoom
    {
        get { return (PlayerStateManager.Room)PlayerPrefs.GetInt("BeforeRoom", 0); }
        set { PlayerPrefs.SetInt("BeforeRoom", (int)value); }
    }

    public static int GetGameCoins()
    {
        return PlayerPrefs.GetInt("GameCoins", 0);
    }

    public static void AddGameCoins(int value)
    {
        PlayerPrefs.SetInt("GameCoins", GetGameCoins() + value);
    }

    public static PlayerAniController.PlayerType GetPlayerType()
    {
        return (PlayerAniController.PlayerType)PlayerPrefs.GetInt("PlayerType", (int)PlayerAniController.PlayerType.Dog);
    }

    /// <summary>
    /// Hunger from 0 to 100, where 100 is full.
    /// </summary>
    public static float GetStateHungerData()
    {
        return PlayerPrefs.GetFloat("StateHunger", PlayerStateManager.StartValue);
    }

    public static void SetStateHungerData(float value)
    {
        PlayerPrefs.SetFloat("StateHunger", value);
    }

    public static int GetGameCurrentLevelData()
    {
        return PlayerPrefs.GetInt("GameCurrentLevel", 1);
    }

    /// <summary>
    /// One "name+count+value" entry for each food held, in the order first added.
    /// </summary>
    public static List<string> GetCurrentFood()
    {
        string foods = PlayerPrefs.GetString("CurrentFood", string.Empty);
        return new List<string>(foods.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries));
    }

    /// <summary>
    /// Adds count of a food (a negative count takes); at 0 the food leaves the list.
    /// </summary>
    public static void AddCurrentFood(string name, int count, float value)
    {
        List<string> foods = GetCurrentFood();
        int index = foods.FindIndex(food => food.Split('+')[0] == name);
        int total = count + (index < 0 ? 0 : int.Parse(foods[index].Split('+')[1]));
        string entry = name + "+" + total + "+" + value;
        if (total > 0 && index < 0)
        {
            foods.Add(entry);
        }
        else if (total > 0)
        {
            foods[index] = entry;
        }
        else if (index >= 0)
        {
            foods.RemoveAt(index);
        }
        PlayerPrefs.SetString("CurrentFood", string.Join(";", foods));
    }
}
