/*
 * Holds generated TypeScript output: a single file's name, text and path, and a pair of file
 * lists, one for source files and one for base source files.
 */
using System.Collections.Generic;

namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript
{
    public class TypeScriptFile
    {
        public string Filename { get; set; }
        public string Content { get; set; }
        public string Path { get; set; }

        public TypeScriptFile(string filename, string content, string path)
        {
            Filename = filename;
            Content = content;
            Path = path;
        }
    }

    public class TypeScriptContents
    {
        public List<TypeScriptFile> SourceFiles { get; }

        public List<TypeScriptFile> BaseSourceFiles { get; }

        public TypeScriptContents(List<TypeScriptFile> sourceFiles, List<TypeScriptFile> baseSourceFiles = null)
        {
            SourceFiles = sourceFiles;
            // A null base list becomes an empty list, so BaseSourceFiles is never null.
            BaseSourceFiles = baseSourceFiles ?? new List<TypeScriptFile>();
        }
    }
}
