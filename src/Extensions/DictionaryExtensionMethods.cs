using System.ComponentModel;

namespace OrgStructure.Extensions;

[EditorBrowsable(EditorBrowsableState.Never)]
static class DictionaryExtensionMethods
{
    /// <summary>
    /// Not thread-safe: two callers missing the same key both run the factory, and the second Add
    /// throws.
    /// </summary>
    public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> factory)
    {
        if (!dictionary.TryGetValue(key, out var val))
        {
            val = factory(key);
            dictionary.Add(key, val);
        }
        return val;
    }

    /// <summary>
    /// Получить элемент дного словаря по ключу. В случае отсутсвия ключа - вернет инициализированное значение по умолчанию
    /// </summary>
    /// <typeparam name="TKey">Тип Ключа</typeparam>
    /// <typeparam name="TValue">Значение в словаре</typeparam>
    /// <param name="key">Ключ</param>
    public static TValue? GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
    {
        // For reference types a missing key and a stored null both give null.
        if (dictionary.TryGetValue(key, out TValue? result))
        {
            return result;
        }

        return default;
    }

    /// <summary>
    /// Получить элемент дного словаря по ключу. В случае отсутсвия ключа - вернет значение по умолчанию
    /// </summary>
    /// <typeparam name="TKey">Тип Ключа</typeparam>
    /// <typeparam name="TValue">Значение в словаре</typeparam>
    /// <param name="key">Ключ</param>
    /// <param name="defaultTValue">Зачащение по умолчанию</param>
    public static TValue? GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultTValue)
    {
        if (dictionary.TryGetValue(key, out TValue? result))
        {
            return result;
        }

        return defaultTValue;
    }

    /// <summary>
    /// Получить элемент дного словаря по ключу. В случае отсутсвия ключа - вернет значение по умолчанию, рассчитанное в getDefaultTValue(...)
    /// </summary>
    /// <typeparam name="TKey">Тип Ключа</typeparam>
    /// <typeparam name="TValue">Значение в словаре</typeparam>
    /// <param name="key">Ключ</param>
    /// <param name="getDefaultTValue">Функция расчета значения по умолчанию</param>
    public static TValue? GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> getDefaultTValue)
    {
        // The factory result is returned but not stored in the dictionary.
        if (dictionary.TryGetValue(key!, out TValue? result))
        {
            return result;
        }

        return getDefaultTValue(key);
    }
}
