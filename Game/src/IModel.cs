/// <summary>
/// A model kept by ModelManager; Destroy releases its state when the models are disposed.
/// </summary>
public interface IModel
{
    void Destroy();
}
