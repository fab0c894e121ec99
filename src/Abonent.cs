/// <summary>
/// The phone's contacts: each has one SMSItem and one chat grid.
/// </summary>
public enum Abonent
{
    Mom,
    Dad,
    Friend
}
