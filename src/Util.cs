/*
 * Holds static lookup tables: dialog lines and character stats looked up by an integer id, and,
 * for four ladders, where a start position leads and which numbered cells the route passes. Every
 * lookup is a switch over hard-coded data, and the class keeps no state apart from userTimeScale.
 * Unknown ids fall back to a default: a parameterless DialogInfo or CharacterInfo, -1 for a
 * destination, and an empty list for a route.
 */
using System.Collections.Generic;
using UnityEngine;

public class Util 
{


    /// <summary>
    /// Shared static value that starts at 1 and that any caller can read or change.
    /// </summary>
    public static float userTimeScale = 1f;
    
    /// <summary>
    /// Ids 1 to 8 each return a line of text and a tag, and only id 1 has a tag other than "NONE".
    /// Any other id, including 0 and negatives, returns the object made by the parameterless
    /// constructor.
    /// </summary>
    public static DialogInfo GetDialogInfo(int _id)
    {
        DialogInfo mDialogInfo = new DialogInfo();
        switch (_id)
        {
            case 1:
                mDialogInfo = new DialogInfo(1, "catch me, if you can.", "CATCH");
                break;
            case 2:
                mDialogInfo = new DialogInfo(2, "do you know my name?", "NONE");
                break;
            case 3:
                mDialogInfo = new DialogInfo(3, "I am from mars.", "NONE");
                break;
            case 4:
                mDialogInfo = new DialogInfo(4, "change me, if you can.", "NONE");
                break;
            case 5:
                mDialogInfo = new DialogInfo(5, "go to our facebook.", "NONE");
                break;
            case 6:
                mDialogInfo = new DialogInfo(6, "keep clam and play.", "NONE");
                break;
            case 7:
                mDialogInfo = new DialogInfo(7, "please don't hurt me.", "NONE");
                break;
            case 8:
                mDialogInfo = new DialogInfo(8, "I love you rating me.", "NONE");
                break;
        }

        return mDialogInfo;
    }

    /// <summary>
    /// Ids 1 to 31 map to fixed entries. In this table every "R" entry carries 1.99 and a named
    /// ability, while "N" and "U" entries carry 0 and, apart from id 15, "NONE". Any other id
    /// returns the parameterless CharacterInfo.
    /// </summary>
    public static CharacterInfo GetCharacterInfo(int _id)
    {
        CharacterInfo mCharacterInfo = new CharacterInfo();
        switch (_id)
        {
            case 1:
                mCharacterInfo = new CharacterInfo(1, "TIRAMISU", 1f, "N", 0f, "NONE");
                break;
            case 2:
                mCharacterInfo = new CharacterInfo(2, "FATMAN", 0.8f, "N", 0f, "NONE");
                break;
            case 3:
                mCharacterInfo = new CharacterInfo(3, "LONG BLUE", 1f, "N", 0f, "NONE");
                break;
            case 4:
                mCharacterInfo = new CharacterInfo(4, "OH MY CC", 1f, "N", 0f, "NONE");
                break;
            case 5:
                mCharacterInfo = new CharacterInfo(5, "ANCESTOR", 1f, "U", 0f, "NONE");
                break;
            case 6:
                mCharacterInfo = new CharacterInfo(6, "LOVE SEA", 0.8f, "U", 0f, "NONE");
                break;
            case 7:
                mCharacterInfo = new CharacterInfo(7, "G.RAPTOR", 1.2f, "N", 0f, "NONE");
                break;
            case 8:
                mCharacterInfo = new CharacterInfo(8, "R.RAPTOR", 1.2f, "N", 0f, "NONE");
                break;
            case 9:
                mCharacterInfo = new CharacterInfo(9, "HEADER", 1.2f, "U", 0f, "NONE");
                break;
            case 10:
                mCharacterInfo = new CharacterInfo(10, "PUPPLE", 1f, "N", 0f, "NONE");
                break;
            case 11:
                mCharacterInfo = new CharacterInfo(11, "SABRE TOOTH", 0.8f, "U", 0f, "NONE");
                break;
            case 12:
                mCharacterInfo = new CharacterInfo(12, "U.CONE", 1f, "N", 0f, "NONE");
                break;
            case 13:
                mCharacterInfo = new CharacterInfo(13, "RABITO", 2f, "R", 1.99f, "SPEED");
                break;
            case 14:
                mCharacterInfo = new CharacterInfo(14, "TRICERA", 1f, "N", 0f, "NONE");
                break;
            case 15:
                mCharacterInfo = new CharacterInfo(15, "SEISMO", 0.6f, "U", 0f, "BIG");
                break;
            case 16:
                mCharacterInfo = new CharacterInfo(16, "POBI", 1f, "N", 0f, "NONE");
                break;
            case 17:
                mCharacterInfo = new CharacterInfo(17, "NECKY", 1.2f, "U", 0f, "NONE");
                break;
            case 18:
                mCharacterInfo = new CharacterInfo(18, "CC'S FATHER", 1f, "N", 0f, "NONE");
                break;
            case 19:
                mCharacterInfo = new CharacterInfo(19, "FIRE", 1f, "N", 0f, "NONE");
                break;
            case 20:
                mCharacterInfo = new CharacterInfo(20, "BOOMDI", 1f, "R", 1.99f, "SHIELD");
                break;
            case 21:
                mCharacterInfo = new CharacterInfo(21, "AMNAE", 0.6f, "U", 0f, "NONE");
                break;
            case 22:
                mCharacterInfo = new CharacterInfo(22, "GULEMAN", 1f, "N", 0f, "NONE");
                break;
            case 23:
                mCharacterInfo = new CharacterInfo(23, "DUCKY", 1f, "R", 1.99f, "SMALL");
                break;
            case 24:
                mCharacterInfo = new CharacterInfo(24, "BROWNY", 1f, "N", 0f, "NONE");
                break;
            case 25:
                mCharacterInfo = new CharacterInfo(25, "BEARGRILL", 1f, "N", 0f, "NONE");
                break;
            case 26:
                mCharacterInfo = new CharacterInfo(26, "ROCOSTE", 1f, "N", 0f, "NONE");
                break;
            case 27:
                mCharacterInfo = new CharacterInfo(27, "PTRO", 1f, "R", 1.99f, "NO SLIP");
                break;
            case 28:
                mCharacterInfo = new CharacterInfo(28, "MEN'S PINK", 1f, "N", 0f, "NONE");
                break;
            case 29:
                mCharacterInfo = new CharacterInfo(29, "FOXY", 1f, "U", 0f, "NONE");
                break;
            case 30:
                mCharacterInfo = new CharacterInfo(30, "FIRE MAN", 1f, "R", 1.99f, "DOUBLE COIN");
                break;
            case 31:
                mCharacterInfo = new CharacterInfo(31, "GRANDMOM", 1f, "R", 1.99f, "THROW STONE");
                break;
        }
        return mCharacterInfo;
    }

    
    /// <summary>
    /// startIdx runs from 1 to 4 while the result runs from 0 to 3, so the two use different bases.
    /// Ladders 1 and 3 share one mapping and ladders 2 and 4 share another. Each mapping is a
    /// permutation, so no two starts end in the same place. For example, ladder 2 from start 4
    /// returns 0.
    /// </summary>
    public static int GetLadderDestination(int ladderIdx, int startIdx)
    {
        if(ladderIdx == 1)
        {
            switch (startIdx)
            {
                case 1: return 2; 
                case 2: return 3; 
                case 3: return 0; 
                case 4: return 1; 
            }
        }
        else if (ladderIdx == 2)
        {
            switch (startIdx)
            {
                case 1: return 3;
                case 2: return 1;
                case 3: return 2;
                case 4: return 0;
            }
        }
        else if (ladderIdx == 3)
        {
            switch (startIdx)
            {
                case 1: return 2;
                case 2: return 3;
                case 3: return 0;
                case 4: return 1;
            }
        }
        else if (ladderIdx == 4)
        {
            switch (startIdx)
            {
                case 1: return 3;
                case 2: return 1;
                case 3: return 2;
                case 4: return 0;
            }
        }
        // Reached for a ladder outside 1 to 4, and also for a valid ladder with a start outside 1
        // to 4, because those switches have no default.
        return -1;
        
    }
  
    /// <summary>
    /// Returns a new list on each call, holding the cell numbers for the given ladder and start in
    /// order. Every value in the tables lies between 0 and 23, and each route has 8 or 10 entries.
    /// An unknown ladder or start returns an empty list rather than null, so callers should check
    /// Count.
    /// </summary>
    public static List<int> GetLadderRoute(int ladderIdx, int startIdx) {
        List<int> interactionList = new List<int>();

        if (ladderIdx == 1)
        {
            switch (startIdx)
            {
                case 1:
                    // All ladder 1 routes have ten entries, start at cells 16 to 19 in start order
                    // and end within 20 to 23.
                    int[] interaction1 = { 16,2, 3, 4,9,10,14,13,12,21};
                    interactionList.AddRange(interaction1);
                    break;
                case 2:
                    int[] interaction2 = { 17, 3, 2, 1,5,6,11,12,13,20 };
                    interactionList.AddRange(interaction2);
                    break;
                case 3:
                    int[] interaction3 = { 18, 8, 15, 14,10,11,6,7,0 ,23 };
                    interactionList.AddRange(interaction3);
                    break;
                case 4:
                    int[] interaction4 = { 19, 15, 8, 9 ,4,5,1,0,7,22 };
                    interactionList.AddRange(interaction4);
                    break;
            }
        }
        else if (ladderIdx == 2)
        {
            // Ladder 2 routes start at 21, 20, 19 and 18 for starts 1 to 4 and end within 14 to
            // 17; starts 1 and 4 give the shorter eight-entry routes.
            switch (startIdx)
            {
                case 1:
                    int[] interaction1 = { 21, 1, 3, 4, 9,8,13,17 };
                    interactionList.AddRange(interaction1);
                    break;
                case 2:
                    int[] interaction2 = { 20, 2, 11, 10, 12,13,8,7,6,15 };
                    interactionList.AddRange(interaction2);
                    break;
                case 3:
                    int[] interaction3 = { 19, 11, 2, 3, 1,0,5,6,7,16 };
                    interactionList.AddRange(interaction3);
                    break;
                case 4:
                    int[] interaction4 = { 18, 12, 10, 9 ,4,5,0,14 };
                    interactionList.AddRange(interaction4);
                    break;
            }
        }
        else if (ladderIdx == 3)
        {
            // Ladder 3 routes start at cell startIdx minus one and end within 4 to 7; all four
            // have ten entries.
            switch (startIdx)
            {
                case 1:
                    int[] interaction1 = { 0, 8, 11,23,16,17,21,22,19,5 };
                    interactionList.AddRange(interaction1);
                    break;
                case 2:
                    int[] interaction2 = { 1, 11, 8, 9, 12,13,18,19,22,4 };
                    interactionList.AddRange(interaction2);
                    break;
                case 3:
                    int[] interaction3 = { 2, 15, 20, 21, 17,18,13,14,10,7 };
                    interactionList.AddRange(interaction3);
                    break;
                case 4:
                    int[] interaction4 = { 3, 20, 15, 16 ,23,12,9,10,14,6 };
                    interactionList.AddRange(interaction4);
                    break;
            }
        }
        else if (ladderIdx == 4)
        {
            // Ladder 4 uses the same first cells as ladder 3 but different paths, with final cells
            // 4, 6, 5 and 7; starts 1 and 4 again give eight entries.
            switch (startIdx)
            {
                case 1:
                    int[] interaction1 = { 0, 8, 11, 12, 17,18,21,4  };
                    interactionList.AddRange(interaction1);
                    break;
                case 2:
                    int[] interaction2 = { 1, 10, 15, 16, 20, 21,18,19, 14,6 };
                    interactionList.AddRange(interaction2);
                    break;
                case 3:
                    int[] interaction3 = { 2, 15, 10, 11, 8, 9,13,14,19,5 };
                    interactionList.AddRange(interaction3);
                    break;
                case 4:
                    int[] interaction4 = { 3, 20,16,17, 12,13, 9,7 };
                    interactionList.AddRange(interaction4);
                    break;
            }
        }

        // The list is empty when neither the ladder nor the start matched a case.
        return interactionList;
    }
}
