/*
 * Gives TypeScript type models value equality by their rendered text, so two instances that print
 * the same string are equal and hash alike.
 */
namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript
{
    public abstract class BaseTypeScriptType : ITypeScriptType
    {
        public abstract string GetString();

        public abstract System.Collections.Generic.IReadOnlyList<string> GetImportStrings();

        public bool Equals(ITypeScriptType other)
        {
            if (other == null) return false;

            return GetString() == other.GetString();
        }

        public override bool Equals(object obj)
        {
            // Objects that are not an ITypeScriptType become null here and so compare unequal.
            return Equals(obj as ITypeScriptType);
        }

        public override int GetHashCode()
        {
            return GetString().GetHashCode();
        }
    }
}
