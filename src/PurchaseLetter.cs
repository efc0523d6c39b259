/*
 * One selectable symbol slot. It cycles through the parent wrapper's symbol list and wraps at both
 * ends. On every change it shows the chosen symbol's material and passes the symbol and material
 * to the purchase airplane at this slot's position.
 */
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class PurchaseLetter : MonoBehaviour
{
    public Image symbolImage;
    /// <summary>
    /// symbolIndex is this slot's position given to AsignSymbol; currentSymbolIndex is the chosen
    /// entry in the wrapper's list.
    /// </summary>
    public int symbolIndex;
    private PurchaseLettersWrapper wrapper;

    private int currentSymbolIndex = 0;

    private void Awake()
    {
        wrapper = GetComponentInParent<PurchaseLettersWrapper>();
    }

    private void Start()
    {
        // Start runs after the Awake calls of objects present at load, so the wrapper has already
        // filled its list; index 0 is 'A'.
        SetSymbol(currentSymbolIndex);
    }

    public void SetSymbol(int index)
    {
        symbolImage.material = wrapper.symbols[index].material;
        PurchaseManager.instance.airplane.AsignSymbol(symbolIndex, wrapper.symbols[index].symbol, wrapper.symbols[index].material);
        currentSymbolIndex = index;
    }

    public void NextSymbol()
    {
        // With 37 symbols, index 36 increments to 37 and wraps to 0; PrevSymbol wraps 0 back to
        // 36.
        if (++currentSymbolIndex >= wrapper.symbols.Count)
            currentSymbolIndex = 0;

        SetSymbol(currentSymbolIndex);
    }

    public void PrevSymbol()
    {
        if (--currentSymbolIndex < 0)
            currentSymbolIndex = wrapper.symbols.Count - 1;

        SetSymbol(currentSymbolIndex);
    }
}
