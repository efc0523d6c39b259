/*
 * Builds the symbol list that the child letter slots share. It adds A to Z, then the digits 0 to
 * 9, then a hyphen, each paired with a material looked up by its text in the global UI manager's
 * letters table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Animator = UnityEngine.Animator;

[System.Serializable]
public class SymbolAndMaterial
{
    public Material material;
    public char symbol;

    public SymbolAndMaterial(Material material, char symbol)
    {
        this.material = material;
        this.symbol = symbol;
    }
}

public class PurchaseLettersWrapper : MonoBehaviour
{
    private PurchaseLetter[] purchaseLetters;
    public List<SymbolAndMaterial> symbols = new List<SymbolAndMaterial>();

    private void Awake()
    {
        purchaseLetters = GetComponentsInChildren<PurchaseLetter>();
        // Entries are appended, so any symbols assigned in the inspector stay ahead of the
        // generated ones.
        GetLetters();
    }

    private void GetLetters()
    {
        // 'Z' is included, so the letters take 26 entries.
        for (char i = 'A'; i <= 'Z'; i++)
            symbols.Add(new SymbolAndMaterial(globalUIManager.instance.letters[i.ToString()], i));
        for (int i = 0; i <= 9; i++)
            symbols.Add(new SymbolAndMaterial(globalUIManager.instance.letters[i.ToString()], (char)(i + 48)));
        symbols.Add(new SymbolAndMaterial(globalUIManager.instance.letters["-"], '-'));
    }
}
