using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One product row of an order: its unit price, quantity and note, edited in the row's fields.
/// </summary>
public class OrderProduct : MonoBehaviour
{
	public delegate void PriceChangeEventHandler();
	/// <summary>
	/// Raised when the price or the quantity is edited, so the order total is worked out again.
	/// </summary>
	public event PriceChangeEventHandler PriceChange;

	public InputField PriceInput;
	public InputField SumInput;
	public InputField NoteInput;

	[System.NonSerialized]
	public float Price = 0;
	[System.NonSerialized]
	public int Sum = 1;
	[System.NonSerialized]
	public string Note = string.Empty;

	void Awake()
	{
		PriceInput.text = Price.ToString();
		SumInput.text = Sum.ToString();
		PriceInput.onEndEdit.AddListener(PriceEndEdit);
		SumInput.onEndEdit.AddListener(SumEndEdit);
		NoteInput.onEndEdit.AddListener(NoteEndEdit);
	}

	void PriceEndEdit(string Text)
	{
		// An empty field counts as 0, and is shown so.
		if (Text == string.Empty)
		{
			PriceInput.text = Text = "0";
		}
		Price = float.Parse(Text);
		OnPriceChange();
	}

	void SumEndEdit(string Text)
	{
		// An empty quantity goes back to 1.
		if (Text == string.Empty)
		{
			SumInput.text = Text = "1";
		}
		Sum = int.Parse(Text);
		OnPriceChange();
	}

	void NoteEndEdit(string Text)
	{
		Note = Text;
	}

	void OnPriceChange()
	{
		if (PriceChange != null)
		{
			PriceChange();
		}
	}
}
