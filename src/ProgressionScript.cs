/*
 * Loads and keeps the player's progression: structure points, money, unlocked block IDs, owned
 * skins and the number of unlocked save slots, each mirrored in PlayerPrefs. Awake parses the
 * stored lists and appends any missing default blocks. It also raises structure points to at least
 * 350 and, on first run, writes the default save files. Later calls such as MoneyChanges, AddBlock
 * or UnlockNewSlots update the field and the stored key together, so other scripts can read either
 * one.
 */
using System.IO;
using UnityEngine;

public class ProgressionScript : MonoBehaviour
{
    internal int SP;
    internal int[] BlockIDUnlocked = new int[0];
    internal int Money;
    internal int[] Skins = new int[0];
    internal int CurSlots;
    public Texture2D DefaultBaseSprite;

    /// <summary>
    /// Written to slot 0's save file on first run; slots 1 to 4 get only its first line.
    /// </summary>
    string DefaultBaseSave = "0;0,6\n" +
"-2;0,1\n-3;0,1\n-4;0,1\n-5;0,1\n-6;0,1\n-7;0,1\n" +
"2;0,1\n3;0,1\n4;0,1\n5;0,1\n6;0,1\n7;0,1\n-2;1,1\n" +
"-3;1,13\n-4;1,8\n-5;1,8\n-6;1,8\n-7;1,8\n-8;1,28\n2;1,1\n3;1,10\n" +
"4;1,8\n5;1,8\n6;1,8\n7;1,8\n8;1,26\n-2;2,1\n-3;2,7\n-4;2,8\n" +
"-5;2,8\n-6;2,8\n-7;2,8\n-8;2,28\n2;2,1\n3;2,7\n4;2,8\n5;2,8\n" +
"6;2,8\n7;2,8\n8;2,26\n0;3,1\n-1;3,1\n-2;3,1\n-3;3,9\n-4;3,1\n-5;3,1\n" +
"-6;3,1\n-7;3,1\n1;3,1\n2;3,1\n3;3,9\n4;3,1\n5;3,1\n6;3,1\n7;3,1\n0;4,1\n-1;4,1\n" +
"-2;4,1\n-3;4,9\n-4;4,1\n-5;4,1\n-6;4,1\n-7;4,1\n1;4,1\n2;4,1\n3;4,9\n4;4,1\n5;4,1\n" +
"6;4,1\n7;4,1\n-2;5,1\n-3;5,12\n-4;5,8\n-5;5,8\n-6;5,8\n-7;5,8\n-8;5,28\n2;5,1\n3;5,11\n" +
"4;5,8\n5;5,8\n6;5,8\n7;5,8\n8;5,26\n-2;6,1\n-3;6,1\n-4;6,1\n-5;6,1\n-6;6,1\n-7;6,1\n2;6,1\n3;6,1\n4;6,1\n5;6,1\n6;6,1\n7;6,1\n";

private void Awake()
    {
        SP = PlayerPrefs.GetInt("SP");
        string Blocks = PlayerPrefs.GetString("BlocksUnlocked");
        if (Blocks.Length > 0)
        {
            string[] Holder = Blocks.Split(',');
            // The stored list ends with a comma, so the empty last entry gets no slot.
            BlockIDUnlocked = new int[Holder.Length - 1];
            for (int i = 0; i < Holder.Length; i++)
            {
                if (i != Holder.Length - 1)
                { 
                    BlockIDUnlocked[i] = int.Parse(Holder[i]);
                }
            }
         }

        Money = PlayerPrefs.GetInt("Money");
        string Skin = PlayerPrefs.GetString("Skins");
        if (Skin.Length > 0)
        {
            string[] Holder = Skin.Split(',');
            // Uses the same trailing-comma format as the block list, as written by AddSkin.
            Skins = new int[Holder.Length - 1];
            for (int i = 0; i < Holder.Length; i++)
            {
                if (i != Holder.Length - 1)
                {
                    Skins[i] = int.Parse(Holder[i]);
                }
            }
        }

        CurSlots = PlayerPrefs.GetInt("UnlockedSlot");

        // A default block is appended only when the stored list lacks it. On first run all sixteen
        // are added, and once stored they are not added again.
        CheckDefaultBlock(0);
        CheckDefaultBlock(1);
        CheckDefaultBlock(6);
        CheckDefaultBlock(7);
        CheckDefaultBlock(8);
        CheckDefaultBlock(9);
        CheckDefaultBlock(10);
        CheckDefaultBlock(11);
        CheckDefaultBlock(12);
        CheckDefaultBlock(13);
        CheckDefaultBlock(19);
        CheckDefaultBlock(24);
        CheckDefaultBlock(25);
        CheckDefaultBlock(26);
        CheckDefaultBlock(27);
        CheckDefaultBlock(28);

        // Any stored value below 350, including the 0 of a fresh install, is raised to 350 on
        // every Awake.
        if (SP < 350)
        {
            PlayerPrefs.SetInt("SP", 350);
            SP = 350;
        }

        // UnlockedSlot reads 0 only before it has ever been set, so this block runs on first
        // launch. It unlocks three slots, gives slot 0 the default base and its PNG, and gives
        // slots 1 to 4 the one-line save.
        if (CurSlots == 0)
        {
            PlayerPrefs.SetInt("UnlockedSlot", 3);
            CurSlots = 3;

            StreamWriter stream = new StreamWriter(Application.persistentDataPath + "/0" + ".Save");
            stream.Write(DefaultBaseSave);
            stream.Close();

            byte[] bytes = DefaultBaseSprite.EncodeToPNG();
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/0" + ".png", bytes);

           stream = new StreamWriter(Application.persistentDataPath + "/1" + ".Save");
            stream.Write("0;0,6\n");
            stream.Close();

           stream = new StreamWriter(Application.persistentDataPath + "/2" + ".Save");
            stream.Write("0;0,6\n");
            stream.Close();

            stream = new StreamWriter(Application.persistentDataPath + "/3" + ".Save");
            stream.Write("0;0,6\n");
            stream.Close();

            stream = new StreamWriter(Application.persistentDataPath + "/4" + ".Save");
            stream.Write("0;0,6\n");
            stream.Close();
        }

        // Campaign progress starts at level 1; HighscoreScript compares this key against
        // PreviousLevel.
        if (PlayerPrefs.GetInt("LatestLevel") == 0)
        {
            PlayerPrefs.SetInt("LatestLevel", 1);
        }
    }

    void CheckDefaultBlock(int BlockID)
    {
        if (!CheckBlockUnlocked(BlockID))
        {
            AddBlock(BlockID);
        }
    }

    /// <summary>
    /// A linear search over the in-memory array, which Awake and AddBlock keep in step with the
    /// stored string.
    /// </summary>
    public bool CheckBlockUnlocked(int BlockID)
    {
        foreach (int _BlockID in BlockIDUnlocked)
        {
            if (BlockID == _BlockID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true only when the cost is strictly above SP. With 350 SP, a cost of 350 returns
    /// false.
    /// </summary>
    public bool CheckExceedStructurePoints(int StructurePoint)
    {
        if (StructurePoint > SP)
        {
            return true;
        }
        return false;
    }

    public bool CheckSkinUnlocked(int SkinID)
    {
        foreach (int _SkinID in Skins)
        {
            if (SkinID == _SkinID)
            {
                return true;
            }
        }
        return false;
    }

    public void SPChanges(int Changes)
    {
        // Re-reads the stored value first, so the field catches up with any change made through
        // PlayerPrefs before the delta is added.
        SP = PlayerPrefs.GetInt("SP");
        SP += Changes;
        PlayerPrefs.SetInt("SP", SP);
    }

    public void MoneyChanges(int Changes)
    {
        Money = PlayerPrefs.GetInt("Money");
        Money += Changes;
        PlayerPrefs.SetInt("Money", Money);
        PlayerPrefs.SetInt("PreviousMoney", Money);
    }

    public void AddBlock(int BlockID)
    {
        // Appends to both the stored string and a one-larger copy of the array. Duplicates are not
        // checked here, so callers that need uniqueness test CheckBlockUnlocked first, as
        // CheckDefaultBlock does.
        PlayerPrefs.SetString("BlocksUnlocked", PlayerPrefs.GetString("BlocksUnlocked") + BlockID.ToString() + ",");
        int[] Holder = BlockIDUnlocked;
        BlockIDUnlocked = new int[Holder.Length + 1];
        for (int i = 0; i < Holder.Length; i++)
        {
            BlockIDUnlocked[i] = Holder[i];
        }
        BlockIDUnlocked[Holder.Length] = BlockID;
    }

    public void AddSkin(int SkinID)
    {
        PlayerPrefs.SetString("Skins", PlayerPrefs.GetString("Skins") + SkinID.ToString() + ",");
        int[] Holder = Skins;
        Skins = new int[Holder.Length + 1];
        for (int i = 0; i < Holder.Length; i++)
        {
            Skins[i] = Holder[i];
        }
        Skins[Holder.Length] = SkinID;
    }

    public void UnlockNewSlots()
    {
        // The five-slots purchase calls this twice, so from 3 slots the stored count becomes 5.
        // ShopScript checks for that value to disable the offer.
        CurSlots = PlayerPrefs.GetInt("UnlockedSlot");
        CurSlots++;
        PlayerPrefs.SetInt("UnlockedSlot", CurSlots);
    }
}
