/*
 * Keeps the chosen block type in InputScript.ChosenType and shows a scaled preview copy of that
 * block under SpawnHolder. Variation groups are strings from BlockTypesScript in the form
 * "first->last". NextVariation and PreviousVariation step ChosenType inside its group and wrap at
 * either end, with each change going through SelectBlock. The script also slides a selection
 * marker and can save and restore one block ID. Start selects ID 1, so a BlockTypesScript and an
 * InputScript must exist in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* 

    Goal: SELECT A DIFFERENT BLOCK

*/

public class BlockSelectionScript : MonoBehaviour
{
    private BlockTypesScript BlocksScript;
    private InputScript InputHandler;

    public Transform SpawnHolder;
    public Transform SelectionUI;

    /// <summary>
    /// Holds the ID last stored by SaveBlock, which RetrieveBlock selects again.
    /// </summary>
    public int PreviousBlockID;

    private void Start()
    {
        BlocksScript = FindObjectOfType<BlockTypesScript>();
        InputHandler = FindObjectOfType<InputScript>();

        SelectBlock(1);
    }

    /// <summary>
    /// ID indexes BlockTypes directly. An ID of 0 clears the preview without spawning anything.
    /// </summary>
    public void SelectBlock(int ID)
    {
        InputHandler.ChosenType = ID;

        if (SpawnHolder.childCount > 0)
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same during
            // this loop and every old preview child is removed.
            for (int i = 0; i < SpawnHolder.childCount; i++)
            {
                Destroy(SpawnHolder.GetChild(i).gameObject);
            }
        }
        
        if (ID != 0)
        {
            GameObject Spawn = Instantiate(BlocksScript.BlockTypes[ID], SpawnHolder.position, SpawnHolder.rotation, SpawnHolder);
            // The block's scale is divided by the holder's scale to cancel the parent's scaling,
            // then doubled. For example, a block scale of 1 under a holder of 0.5 gives a local
            // scale of 4, which is a world size of 2.
            Spawn.transform.localScale = new Vector3((BlocksScript.BlockTypes[ID].transform.localScale.x / SpawnHolder.localScale.x) * 2, (BlocksScript.BlockTypes[ID].transform.localScale.y / SpawnHolder.localScale.y) * 2, 1);
            if (Spawn.GetComponent<BlockInfoScript>() != null)
            {
                Destroy(Spawn.GetComponent<BlockInfoScript>());
            }

            // If this block has an ammo system, remove it
            if (Spawn.GetComponent<AmmoSystem>() != null)
            {
                Destroy(Spawn.GetComponent<AmmoSystem>());
            }

            // If this block has a weapon turret script, remove it
            if (Spawn.GetComponent<WeaponTurretScript>() != null)
            {
                Destroy(Spawn.GetComponent<WeaponTurretScript>());
            }
        }
    }

    public void NextVariation()
    {
        for (int i = 0; i < BlocksScript.VariationsGroup.Length; i++)
        {
            // Each group entry must be two integers joined by "->"; anything else makes int.Parse
            // throw.
            int CurIndex = int.Parse(BlocksScript.VariationsGroup[i].Split(new[] { "->" }, System.StringSplitOptions.None)[0]);
            int MaxIndex = int.Parse(BlocksScript.VariationsGroup[i].Split(new[] { "->" }, System.StringSplitOptions.None)[1]);

            // The next ID must fall in (first, last]. For example, with the group "5->8" and
            // ChosenType 6, ID 7 is selected.
            if (InputHandler.ChosenType + 1 > CurIndex && InputHandler.ChosenType + 1 <= MaxIndex)
            {
                SelectBlock(InputHandler.ChosenType + 1);
                return;
            }
        }

        // Reset
        for (int i = 0; i < BlocksScript.VariationsGroup.Length; i++)
        {
            // This loop runs only when no group could advance. A group's last ID wraps to its
            // first, so 8 becomes 5; an ID in no group leaves the selection unchanged.
            int CurIndex = int.Parse(BlocksScript.VariationsGroup[i].Split(new[] { "->" }, System.StringSplitOptions.None)[0]);
            int MaxIndex = int.Parse(BlocksScript.VariationsGroup[i].Split(new[] { "->" }, System.StringSplitOptions.None)[1]);

            if (InputHandler.ChosenType == MaxIndex)
            {
                SelectBlock(CurIndex);
                return;
            }
        }
    }

    public void PreviousVariation()
    {
        for (int i = 0; i < BlocksScript.VariationsGroup.Length; i++)
        {
            int CurIndex = int.Parse(BlocksScript.VariationsGroup[i].Split(new[] { "->" }, System.StringSplitOptions.None)[0]);
            int MaxIndex = int.Parse(BlocksScript.VariationsGroup[i].Split(new[] { "->" }, System.StringSplitOptions.None)[1]);

            // The previous ID must fall in [first, last), so 7 becomes 6 in "5->8". The loop below
            // wraps a first ID to the last, turning 5 into 8.
            if (InputHandler.ChosenType - 1 >= CurIndex && InputHandler.ChosenType - 1 < MaxIndex)
            {
                SelectBlock(InputHandler.ChosenType - 1);
                return;
            }
        }

        // Reset
        for (int i = 0; i < BlocksScript.VariationsGroup.Length; i++)
        {
            int CurIndex = int.Parse(BlocksScript.VariationsGroup[i].Split(new[] { "->" }, System.StringSplitOptions.None)[0]);
            int MaxIndex = int.Parse(BlocksScript.VariationsGroup[i].Split(new[] { "->" }, System.StringSplitOptions.None)[1]);

            if (InputHandler.ChosenType == CurIndex)
            {
                SelectBlock(MaxIndex);
                return;
            }
        }
    }

    public void SelectionUIAnimation(float TargetXPos)
    {
        // A slide still running toward the previous selection is stopped first.
        StopAllCoroutines();
        StartCoroutine(SelectionAnimation(TargetXPos));
    }

    /// <summary>
    /// Each step moves half of the remaining gap and stops within 5 units. A 100-unit gap goes to
    /// 50, 25, 12.5, 6.25 and then 3.125, so it takes five steps. The wait is only a fraction of a
    /// frame, so the loop resumes about once per frame.
    /// </summary>
    IEnumerator SelectionAnimation(float ToPos)
    {
        Vector3 NewPos = SelectionUI.transform.localPosition;

        // Animation
        while (Vector3.Distance(SelectionUI.localPosition, new Vector3(ToPos, SelectionUI.localPosition.y, SelectionUI.localPosition.z)) > 5)
        {
            NewPos = SelectionUI.transform.localPosition;
            NewPos.x = Mathf.Lerp(NewPos.x, ToPos, 0.5f);
            SelectionUI.transform.localPosition = NewPos;

            yield return new WaitForSeconds(0.4f * Time.deltaTime);
        }
    }

    public void SaveBlock()
    {
        // Pairs with RetrieveBlock, which reselects this ID through SelectBlock.
        PreviousBlockID = InputHandler.ChosenType;
    }

    public void RetrieveBlock()
    {
        SelectBlock(PreviousBlockID);
    }
}
