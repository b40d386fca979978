namespace Mimenia.SDK
{
    /// <summary>
    /// An object saved as T (a JsonObject in this game) and restored from it.
    /// </summary>
    public interface ISerializable<T>
    {
        T Serialize();
        void Deserialize(T _data);
    }
}
