/// <summary>
/// Request body that carries one numeric item id and is posted to the wealth/addItem endpoint.
/// </summary>
internal class AddInventoryItem : Request {
        public int itemId;

        public override string url => "wealth/addItem";
    }
