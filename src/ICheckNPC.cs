/// <summary>
/// A contract with one parameterless Check method for implementers to supply.
/// </summary>
public interface ICheckNPC 
{
    void Check();
}
