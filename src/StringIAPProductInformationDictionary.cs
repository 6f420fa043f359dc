/*
 * Serializable ordered map from product key to IAP product information, paired through the
 * EditableEntry attribute with an entry type used to edit it.
 */
using System;
using Rotorz.Extras.Collections;

public sealed class StringIAPProductInformationDictionaryEditable : EditableEntry<StringIAPProductInformationDictionary>
{

}

[Serializable]
[EditableEntry(typeof(StringIAPProductInformationDictionaryEditable))]
public sealed class StringIAPProductInformationDictionary : OrderedDictionary<string, IAPProductInformation>
{
    
}
