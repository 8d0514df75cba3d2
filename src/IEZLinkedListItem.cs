/// <summary>
/// Items of a linked list expose their previous and next neighbours.
/// </summary>
public interface IEZLinkedListItem<T>
{
	T prev { get; set; }
	T next { get; set; }
}
