using System;
using System.Collections.Generic;
using System.Linq;

sealed class TypeInfoAdapter : ReflectedType {
    readonly string Label;
    readonly bool GenericConstruct;
    public MemberDescriptor[] Members;
    public List<TypeReference> Entries;

    public TypeInfoAdapter(Type _ClassType, MemberDescriptor[] _Members, List<TypeReference> _Entries) : base(_ClassType) {
        // Only the first alias is kept, so the converter for this type must give at least one
        // alias or First throws.
        Label = JsonConverterFactory.CreateConverter(_ClassType, ConversionContext.Deserialize).Aliases().First();
        Members = _Members;
        Entries = _Entries;
        GenericConstruct = JsonConverterFactory.IsGenericConstruct(_ClassType);
    }

    public override string GetLabel() => Label;
    public bool IsFlagged() => GenericConstruct;
    public override TypeDescriptor GetDescriptor() => TypeDescriptor.Class;
}
