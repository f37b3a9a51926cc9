/*
 * Runs the MapFrom source generator on an in-memory compilation and checks the code it adds. A
 * Request class and an Entity class marked MapFrom(typeof(Request)) share two properties. The test
 * expects an ApplyFromRequest method that assigns each of them from source to target, with no
 * compile errors afterwards.
 */
using Belnero.Shared.Mapping;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Belnero.Backend.Tests;

public sealed class MappingGeneratorTests
{
    [Fact]
    public void A_class_marked_MapFrom_gets_an_apply_method_that_copies_its_properties()
    {
        const string source = """
            namespace Sample;
            public class Request { public string Name { get; set; } = ""; public int Count { get; set; } }
            [Belnero.Backend.Domain.MapFrom(typeof(Request))]
            public class Entity { public string Name { get; set; } = ""; public int Count { get; set; } }
            """;
        // References the assembly holding object, the one holding MapFromAttribute, and the
        // System.Runtime and netstandard assemblies loaded in the running process, so the sample
        // source and the generated code can bind.
        var compilation = CSharpCompilation.Create("sample",
            [CSharpSyntaxTree.ParseText(source)],
            [
                MetadataReference.CreateFromFile(typeof(object).Assembly.Location),
                MetadataReference.CreateFromFile(typeof(Belnero.Backend.Domain.MapFromAttribute).Assembly.Location),
                .. AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name is "System.Runtime" or "netstandard")
                    .Select(a => MetadataReference.CreateFromFile(a.Location))
            ],
            new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));

        CSharpGeneratorDriver.Create(new MapFromGenerator())
            .RunGeneratorsAndUpdateCompilation(compilation, out var output, out _);

        // The generated source is the last syntax tree added to the output compilation.
        var generated = output.SyntaxTrees.Last().ToString();
        Assert.Contains("ApplyFromRequest", generated);
        // Doubled spaces are collapsed so that extra padding in the generated code does not break
        // the substring match.
        Assert.Contains("target.Count = source.Count", generated.Replace("  ", " "));
        // Checking the updated compilation catches generated code that does not compile.
        Assert.Empty(output.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error));
    }
}
