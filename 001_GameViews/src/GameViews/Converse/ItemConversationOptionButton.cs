/*
 * Option button carrying an item; setting the item labels it with its displayName.
 */
using GameResources.Items;

namespace GameViews.Converse
{
	public class ItemConversationOptionButton : ConversationOptionButton
	{
		IItem _item;

		public IItem item
		{
			get
			{
				return _item;
			}
			set
			{
				_item = value;
				SetLabel(value.displayName);
			}
		}
	}
}
