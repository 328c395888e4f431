using System.Collections;

/// <summary>
/// The add-product window of the Manage scene; the pick goes to ManageOrderController.
/// </summary>
public class ManageAddProductController : AddProductController
{
	public static new ManageAddProductController Init;

	protected override void Awake()
	{
		Init = this;
	}

	protected override void AddProducts(ArrayList SelectProducts)
	{
		ManageOrderController.Init.AddProductInList(SelectProducts);
	}
}
