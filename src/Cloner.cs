/*
 * Copies an object by creating a new instance of its runtime type and copying its public fields by
 * reflection. Value types and null references are assigned as they are. A reference whose field
 * type has an instance Clone method gets that method's result. Dictionary, HashSet and List fields
 * without one are rebuilt entry by entry, and any other non-null reference makes the call throw.
 * Collection elements use their own public Clone where they have one, never a recursive Clone<T>.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class Cloner
{

    public static T Clone<T>(T source)
    {
        // The runtime type is used rather than T, so a derived object stays derived;
        // Activator.CreateInstance throws if that type has no public parameterless constructor.
        var result = Activator.CreateInstance(source.GetType());

        // Public static fields are included too, which just writes the shared value back to
        // itself; non-public fields keep whatever the constructor set.
        var fields = source.GetType().GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.Instance);
        foreach (var field in fields)
        {
            var fieldType = field.FieldType;
            var value = field.GetValue(source);

            // Strings and arrays expose a public Clone, so they take this path; structs,
            // primitives and null references fall to the plain assignment below.
            if ((fieldType.IsClass || fieldType.IsInterface) && fieldType.IsEnum == false && value != null)
            {
                // ~(Static | DeclaredOnly) finds instance Clone methods, public or not, inherited
                // ones included. A field whose type has one is always cloned through it, even if
                // it is also a collection.
                var method = fieldType.GetMethod("Clone", ~(BindingFlags.Static | BindingFlags.DeclaredOnly));
                if (method != null)
                {
                    object obj;
                    try
                    {
                        obj = method.Invoke(value, null);
                    }
                    catch (Exception e)
                    {
                        // A failing field Clone is only logged and leaves the field null in the
                        // copy, whereas element failures in the collection branches below are
                        // rethrown.
                        Debug.LogError(string.Format("Error while cloning type {0}::{1} ({2})", source.GetType().Name, fieldType.Name, e));
                        obj = null;
                    }
                    field.SetValue(result, obj);
                    continue;
                }
            }
            else
            {
                field.SetValue(result, value);
                continue;
            }

            // Matching is by type name alone, so any generic type named Dictionary`2, HashSet`1 or
            // List`1 lands here whatever its namespace.
            if (fieldType.Name == "Dictionary`2")
            {
                var keys = fieldType.GetMethod("get_Keys").Invoke(value, null);
                var enumType = keys.GetType();                
                var enumerator = enumType.GetMethod("GetEnumerator").Invoke(keys, null);
                var type = enumerator.GetType();
                // Keys are added unchanged and only values are cloned; the new dictionary comes
                // from the parameterless constructor.
                var copy = Activator.CreateInstance(fieldType);

                while ((bool)type.GetMethod("MoveNext").Invoke(enumerator, null))
                {
                    var keyValue = type.GetMethod("get_Current").Invoke(enumerator, null);
                    var itemValue = fieldType.GetMethod("get_Item").Invoke(value, new object[]{ keyValue });                  
                    if(itemValue != null)
                    {
                        var itemClone = itemValue.GetType().GetMethod("Clone");
                        if(itemClone != null)
                        {
                            try
                            {
                                itemValue = itemClone.Invoke(itemValue, null);
                            }
                            catch (Exception e)
                            {
                                throw new Exception(string.Format("Error while cloning type {0}::{1} ({2})", source.GetType().Name, fieldType.Name, e));
                            }
                        }
                    }

                    fieldType.GetMethod("Add").Invoke(copy, new object[]{ keyValue, itemValue });
                }

                field.SetValue(result, copy);
            }
            else if (fieldType.Name == "HashSet`1")
            {
                var enumerator = fieldType.GetMethod("GetEnumerator").Invoke(value, null);
                var type = enumerator.GetType();
                // Set items are added unchanged, without cloning.
                var copy = Activator.CreateInstance(fieldType);

                while ((bool)type.GetMethod("MoveNext").Invoke(enumerator, null))
                {
                    var itemValue = type.GetMethod("get_Current").Invoke(enumerator, null);
                    fieldType.GetMethod("Add").Invoke(copy, new object[] { itemValue });
                }

                field.SetValue(result, copy);
            }
            else if (fieldType.Name == "List`1")
            {
                var count = (int)fieldType.GetMethod("get_Count").Invoke(value, null);
                var list = Activator.CreateInstance(fieldType);
                // For example, three entries of a type with a public Clone give a new list of
                // three clones in the same order, while null entries stay null.
                for (var i = 0; i < count; i++)
                {
                    var listItem = fieldType.GetMethod("get_Item").Invoke(value, new object[] { i });
                    if (listItem != null)
                    {
                        var listItemMethod = listItem.GetType().GetMethod("Clone");
                        if (listItemMethod != null)
                        {
                            try
                            {
                                listItem = listItemMethod.Invoke(listItem, null);
                            }
                            catch(Exception e)
                            {
                                throw new Exception(string.Format("Error while cloning type {0}::{1} ({2})", source.GetType().Name, fieldType.Name, e));
                            }
                        }
                    }

                    fieldType.GetMethod("Add").Invoke(list, new object[] { listItem });
                }
                field.SetValue(result, list);
            }
            else
            {
                throw new Exception(string.Format("Cannot clone {0}::{1}::{2}", typeof(T).Name, field.Name, fieldType.Name));
            }
            
        }

        return (T)result;
    }
}
