using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;

namespace Belnero.Shared.Mapping;

[Generator]
public sealed class MapFromGenerator : IIncrementalGenerator
{
    private const string MapFromAttributeName = "Belnero.Backend.Domain.MapFromAttribute";
    private const string MapToAttributeName = "Belnero.Backend.Domain.MapToAttribute";
    private const string GenerateMapAttributeName = "Belnero.Backend.Domain.GenerateMapAttribute";
    private const string IgnorePropertyAttributeName = "Belnero.Backend.Domain.IgnorePropertyAttribute";
    private const string MapPropertyAttributeName = "Belnero.Backend.Domain.MapPropertyAttribute";
    private static readonly SymbolDisplayFormat FullyQualifiedFormat = SymbolDisplayFormat.FullyQualifiedFormat
        .WithMiscellaneousOptions(SymbolDisplayMiscellaneousOptions.IncludeNullableReferenceTypeModifier);

    private static readonly DiagnosticDescriptor UnsupportedProperty = new(
        id: "LTKMAP001",
        title: "Property cannot be mapped automatically",
        messageFormat: "Property '{0}.{1}' cannot be mapped from '{2}.{3}' because '{4}' is not assignable to '{5}' and no generated nested mapping exists",
        category: "Belnero.Mapping",
        defaultSeverity: DiagnosticSeverity.Warning,
        isEnabledByDefault: true);

    private static readonly DiagnosticDescriptor TargetCannotBeCreated = new(
        id: "LTKMAP002",
        title: "Mapping target cannot be created",
        messageFormat: "The factory method from '{0}' to '{1}' was not generated because the target has no accessible parameterless constructor",
        category: "Belnero.Mapping",
        defaultSeverity: DiagnosticSeverity.Info,
        isEnabledByDefault: true);

    public void Initialize(IncrementalGeneratorInitializationContext context)
    {
        var mapFromMappings = context.SyntaxProvider
            .ForAttributeWithMetadataName(
                MapFromAttributeName,
                static (node, _) => node is TypeDeclarationSyntax,
                static (syntaxContext, _) => CreateAttributedMappings(syntaxContext, MappingDirection.MapFrom))
            .SelectMany(static (mappings, _) => mappings);

        var mapToMappings = context.SyntaxProvider
            .ForAttributeWithMetadataName(
                MapToAttributeName,
                static (node, _) => node is TypeDeclarationSyntax,
                static (syntaxContext, _) => CreateAttributedMappings(syntaxContext, MappingDirection.MapTo))
            .SelectMany(static (mappings, _) => mappings);

        var attributedMappings = mapFromMappings.Collect().Combine(mapToMappings.Collect())
            .Select(static (pair, _) => pair.Left.AddRange(pair.Right));

        var registeredMappings = context.CompilationProvider
            .Select(static (compilation, _) => CreateRegisteredMappings(compilation));

        var allMappings = attributedMappings.Combine(registeredMappings)
            .Select(static (pair, _) => pair.Left.AddRange(pair.Right));

        context.RegisterSourceOutput(context.CompilationProvider.Combine(allMappings), static (productionContext, input) =>
        {
            GenerateMappings(productionContext, input.Left, input.Right);
        });
    }

    private static ImmutableArray<MappingDefinition> CreateAttributedMappings(
        GeneratorAttributeSyntaxContext context,
        MappingDirection direction)
    {
        if (context.TargetSymbol is not INamedTypeSymbol declaredType)
            return ImmutableArray<MappingDefinition>.Empty;

        var mappings = ImmutableArray.CreateBuilder<MappingDefinition>();
        foreach (var attribute in context.Attributes)
        {
            if (attribute.ConstructorArguments.Length == 0
                || attribute.ConstructorArguments[0].Value is not INamedTypeSymbol otherType)
            {
                continue;
            }

            mappings.Add(direction == MappingDirection.MapFrom
                ? new MappingDefinition(otherType, declaredType, direction, declaredType.Locations.FirstOrDefault(), GetIgnoredProperties(attribute))
                : new MappingDefinition(declaredType, otherType, direction, declaredType.Locations.FirstOrDefault(), GetIgnoredProperties(attribute)));
        }

        return mappings.ToImmutable();
    }

    private static ImmutableArray<MappingDefinition> CreateRegisteredMappings(Compilation compilation)
    {
        var mappings = ImmutableArray.CreateBuilder<MappingDefinition>();
        foreach (var attribute in compilation.Assembly.GetAttributes())
        {
            if (attribute.AttributeClass?.ToDisplayString() != GenerateMapAttributeName)
                continue;

            if (attribute.ConstructorArguments.Length < 2
                || attribute.ConstructorArguments[0].Value is not INamedTypeSymbol source
                || attribute.ConstructorArguments[1].Value is not INamedTypeSymbol target)
            {
                continue;
            }

            mappings.Add(new MappingDefinition(source, target, MappingDirection.Registered, attribute.ApplicationSyntaxReference?.GetSyntax().GetLocation(), GetIgnoredProperties(attribute)));
        }

        return mappings.ToImmutable();
    }

    private static void GenerateMappings(
        SourceProductionContext context,
        Compilation compilation,
        ImmutableArray<MappingDefinition> discoveredMappings)
    {
        if (compilation is not CSharpCompilation)
            return;

        var mappings = Deduplicate(discoveredMappings);
        var ignorePropertyAttribute = compilation.GetTypeByMetadataName(IgnorePropertyAttributeName);
        var mapPropertyAttribute = compilation.GetTypeByMetadataName(MapPropertyAttributeName);

        foreach (var mapping in mappings)
            GenerateMapping(context, (CSharpCompilation)compilation, mapping, mappings, ignorePropertyAttribute, mapPropertyAttribute);
    }

    private static ImmutableArray<MappingDefinition> Deduplicate(ImmutableArray<MappingDefinition> discoveredMappings)
    {
        var mappings = ImmutableArray.CreateBuilder<MappingDefinition>();
        var seenMappings = new HashSet<string>(StringComparer.Ordinal);
        foreach (var mapping in discoveredMappings)
        {
            var key = GetMetadataName(mapping.Source) + "->" + GetMetadataName(mapping.Target);
            if (seenMappings.Add(key))
                mappings.Add(mapping);
        }

        return mappings.ToImmutable();
    }

    private static void GenerateMapping(
        SourceProductionContext context,
        CSharpCompilation compilation,
        MappingDefinition mapping,
        ImmutableArray<MappingDefinition> allMappings,
        INamedTypeSymbol? ignorePropertyAttribute,
        INamedTypeSymbol? mapPropertyAttribute)
    {
        var sourceTypeName = GetNonNullableTypeName(mapping.Source);
        var targetTypeName = GetNonNullableTypeName(mapping.Target);
        var methodName = mapping.ApplyMethodName;
        var factoryMethodName = "MapTo" + mapping.Target.Name;
        var extensionClassName = CreateExtensionClassName(mapping);
        var sourceProperties = GetAllProperties(mapping.Source)
            .Where(property => !HasAttribute(property, ignorePropertyAttribute))
            .ToDictionary(
                property => GetMappedPropertyName(property, mapPropertyAttribute) ?? property.Name,
                property => property,
                StringComparer.Ordinal);
        var builder = new StringBuilder();
        builder.AppendLine("// <auto-generated />");
        builder.AppendLine("#nullable enable");
        builder.AppendLine();
        builder.AppendLine("namespace Belnero.Backend.GeneratedMappings");
        builder.AppendLine("{");
        var isStructTarget = mapping.Target.TypeKind == TypeKind.Struct;
        var classAccessibility = IsEffectivelyPublic(mapping.Source) && IsEffectivelyPublic(mapping.Target) ? "public" : "internal";
        builder.AppendLine("    " + classAccessibility + " static class " + extensionClassName);
        builder.AppendLine("    {");
        builder.AppendLine("        public static void " + methodName + "(this " + (isStructTarget ? "ref " : "") + targetTypeName + " target, " + sourceTypeName + " source)");
        builder.AppendLine("        {");
        if (!isStructTarget)
            builder.AppendLine("            if (target is null) throw new global::System.ArgumentNullException(nameof(target));");
        builder.AppendLine("            if (source is null) throw new global::System.ArgumentNullException(nameof(source));");

        foreach (var targetProperty in GetAllProperties(mapping.Target))
        {
            if (!CanAssign(targetProperty) || mapping.IgnoredTargetProperties.Contains(targetProperty.Name) || HasAttribute(targetProperty, ignorePropertyAttribute))
                continue;

            var sourcePropertyName = GetMappedPropertyName(targetProperty, mapPropertyAttribute) ?? targetProperty.Name;
            if (!sourceProperties.TryGetValue(sourcePropertyName, out var sourceProperty))
                continue;

            if (compilation.ClassifyConversion(sourceProperty.Type, targetProperty.Type).IsImplicit)
            {
                if (IsNullableReferenceToNonNullableReference(sourceProperty.Type, targetProperty.Type))
                {
                    builder.AppendLine("            if (source." + sourceProperty.Name + " is not null)");
                    builder.AppendLine("                target." + targetProperty.Name + " = source." + sourceProperty.Name + ";");
                }
                else
                {
                    builder.AppendLine("            target." + targetProperty.Name + " = source." + sourceProperty.Name + ";");
                }

                continue;
            }

            if (TryGetCollectionElement(targetProperty.Type, out var targetElement)
                && TryGetCollectionElement(sourceProperty.Type, out var sourceElement)
                && targetElement is INamedTypeSymbol targetItemType
                && sourceElement is INamedTypeSymbol sourceItemType)
            {
                var nestedCollectionMapping = FindMapping(allMappings, sourceItemType, targetItemType);
                if (nestedCollectionMapping is not null && CanCreate(targetItemType, compilation)
                    && CanAssignMappedList(targetProperty.Type, targetItemType, compilation))
                {
                    EmitCollectionMapping(builder, targetProperty, sourceProperty, targetItemType, nestedCollectionMapping);
                    continue;
                }
            }

            if (sourceProperty.Type is INamedTypeSymbol sourceObjectType && targetProperty.Type is INamedTypeSymbol targetObjectType)
            {
                var nestedMapping = FindMapping(allMappings, sourceObjectType, targetObjectType);
                if (nestedMapping is not null && CanCreate(targetObjectType, compilation))
                {
                    EmitNestedMapping(builder, targetProperty, sourceProperty, targetObjectType, nestedMapping);
                    continue;
                }
            }

            context.ReportDiagnostic(Diagnostic.Create(
                UnsupportedProperty,
                targetProperty.Locations.FirstOrDefault() ?? mapping.Location,
                mapping.Target.Name,
                targetProperty.Name,
                mapping.Source.Name,
                sourceProperty.Name,
                sourceProperty.Type.ToDisplayString(),
                targetProperty.Type.ToDisplayString()));
        }

        builder.AppendLine("        }");

        if (CanCreate(mapping.Target, compilation))
        {
            builder.AppendLine();
            builder.AppendLine("        public static " + targetTypeName + " " + factoryMethodName + "(this " + sourceTypeName + " source)");
            builder.AppendLine("        {");
            builder.AppendLine("            if (source is null) throw new global::System.ArgumentNullException(nameof(source));");
            builder.AppendLine("            var target = new " + targetTypeName + "();");
            builder.AppendLine("            target." + methodName + "(source);");
            builder.AppendLine("            return target;");
            builder.AppendLine("        }");
        }
        else
        {
            context.ReportDiagnostic(Diagnostic.Create(
                TargetCannotBeCreated,
                mapping.Location,
                mapping.Source.ToDisplayString(),
                mapping.Target.ToDisplayString()));
        }
        builder.AppendLine("    }");
        builder.AppendLine("}");

        context.AddSource(extensionClassName + ".g.cs", SourceText.From(builder.ToString(), Encoding.UTF8));
    }

    private static void EmitNestedMapping(
        StringBuilder builder,
        IPropertySymbol targetProperty,
        IPropertySymbol sourceProperty,
        INamedTypeSymbol targetType,
        MappingDefinition nestedMapping)
    {
        var targetTypeName = GetNonNullableTypeName(targetType);
        builder.AppendLine("            if (source." + sourceProperty.Name + " is not null)");
        builder.AppendLine("            {");
        builder.AppendLine("                target." + targetProperty.Name + " ??= new " + targetTypeName + "();");
        builder.AppendLine("                target." + targetProperty.Name + "." + nestedMapping.ApplyMethodName + "(source." + sourceProperty.Name + ");");
        builder.AppendLine("            }");
    }

    private static void EmitCollectionMapping(
        StringBuilder builder,
        IPropertySymbol targetProperty,
        IPropertySymbol sourceProperty,
        INamedTypeSymbol targetElement,
        MappingDefinition nestedMapping)
    {
        var targetElementTypeName = GetNonNullableTypeName(targetElement);
        var localName = "mapped" + targetProperty.Name;
        builder.AppendLine("            if (source." + sourceProperty.Name + " is not null)");
        builder.AppendLine("            {");
        builder.AppendLine("                var " + localName + " = new global::System.Collections.Generic.List<" + targetElementTypeName + ">();");
        builder.AppendLine("                foreach (var item in source." + sourceProperty.Name + ")");
        builder.AppendLine("                {");
        builder.AppendLine("                    if (item is null) continue;");
        builder.AppendLine("                    var mappedItem = new " + targetElementTypeName + "();");
        builder.AppendLine("                    mappedItem." + nestedMapping.ApplyMethodName + "(item);");
        builder.AppendLine("                    " + localName + ".Add(mappedItem);");
        builder.AppendLine("                }");
        builder.AppendLine("                target." + targetProperty.Name + " = " + (targetProperty.Type is IArrayTypeSymbol ? localName + ".ToArray()" : localName) + ";");
        builder.AppendLine("            }");
    }

    private static MappingDefinition? FindMapping(
        ImmutableArray<MappingDefinition> mappings,
        INamedTypeSymbol source,
        INamedTypeSymbol target)
    {
        foreach (var mapping in mappings)
        {
            if (SymbolEqualityComparer.Default.Equals(mapping.Source, source)
                && SymbolEqualityComparer.Default.Equals(mapping.Target, target))
            {
                return mapping;
            }
        }

        return null;
    }

    private static IEnumerable<IPropertySymbol> GetAllProperties(INamedTypeSymbol type)
    {
        var propertyNames = new HashSet<string>(StringComparer.Ordinal);
        for (var current = type; current is not null && current.SpecialType != SpecialType.System_Object; current = current.BaseType)
        {
            foreach (var property in current.GetMembers().OfType<IPropertySymbol>())
            {
                if (property.IsStatic || property.IsIndexer || property.DeclaredAccessibility != Accessibility.Public)
                    continue;

                if (!propertyNames.Add(property.Name))
                    continue;

                yield return property;
            }
        }
    }

    private static bool CanAssign(IPropertySymbol property) =>
        property.SetMethod is { DeclaredAccessibility: Accessibility.Public, IsInitOnly: false };

    private static bool CanAssignMappedList(ITypeSymbol targetType, INamedTypeSymbol elementType, CSharpCompilation compilation)
    {
        if (targetType is IArrayTypeSymbol array)
            return array.Rank == 1;

        var listType = compilation.GetTypeByMetadataName("System.Collections.Generic.List`1")?.Construct(elementType);
        return listType is not null && compilation.ClassifyConversion(listType, targetType).IsImplicit;
    }

    private static bool IsEffectivelyPublic(INamedTypeSymbol type)
    {
        for (var current = type; current is not null; current = current.ContainingType)
        {
            if (current.DeclaredAccessibility != Accessibility.Public
                || !current.TypeArguments.OfType<INamedTypeSymbol>().All(IsEffectivelyPublic))
            {
                return false;
            }
        }

        return true;
    }

    private static bool IsNullableReferenceToNonNullableReference(ITypeSymbol source, ITypeSymbol target) =>
        source.IsReferenceType
        && target.IsReferenceType
        && source.NullableAnnotation == NullableAnnotation.Annotated
        && target.NullableAnnotation == NullableAnnotation.NotAnnotated;

    private static bool CanCreate(INamedTypeSymbol type, Compilation compilation)
    {
        if (type.TypeKind == TypeKind.Struct)
            return true;

        if (type.TypeKind != TypeKind.Class || type.IsAbstract)
            return false;

        foreach (var constructor in type.InstanceConstructors)
        {
            if (constructor.Parameters.Length != 0)
                continue;

            if (constructor.DeclaredAccessibility == Accessibility.Public)
                return true;

            if (constructor.DeclaredAccessibility == Accessibility.Internal
                && SymbolEqualityComparer.Default.Equals(type.ContainingAssembly, compilation.Assembly))
            {
                return true;
            }
        }

        return false;
    }

    private static bool TryGetCollectionElement(ITypeSymbol type, out ITypeSymbol? elementType)
    {
        elementType = null;
        if (type.SpecialType == SpecialType.System_String)
            return false;

        if (type is IArrayTypeSymbol array)
        {
            elementType = array.ElementType;
            return true;
        }

        if (type is not INamedTypeSymbol namedType)
            return false;

        if (TryGetKnownCollectionElement(namedType, out elementType))
            return true;

        foreach (var interfaceType in namedType.AllInterfaces)
        {
            if (TryGetKnownCollectionElement(interfaceType, out elementType))
                return true;
        }

        return false;
    }

    private static bool TryGetKnownCollectionElement(INamedTypeSymbol type, out ITypeSymbol? elementType)
    {
        elementType = null;
        if (!type.IsGenericType || type.TypeArguments.Length != 1)
            return false;

        var name = GetMetadataName(type.ConstructedFrom);
        if (name is not ("System.Collections.Generic.IEnumerable`1"
            or "System.Collections.Generic.ICollection`1"
            or "System.Collections.Generic.IList`1"
            or "System.Collections.Generic.IReadOnlyCollection`1"
            or "System.Collections.Generic.IReadOnlyList`1"
            or "System.Collections.Generic.List`1"))
        {
            return false;
        }

        elementType = type.TypeArguments[0];
        return true;
    }

    private static bool HasAttribute(IPropertySymbol property, INamedTypeSymbol? attributeType)
    {
        if (attributeType is null)
            return false;

        return property.GetAttributes().Any(attribute => SymbolEqualityComparer.Default.Equals(attribute.AttributeClass, attributeType));
    }

    private static string? GetMappedPropertyName(IPropertySymbol property, INamedTypeSymbol? mapPropertyAttribute)
    {
        if (mapPropertyAttribute is null)
            return null;

        var attribute = property.GetAttributes().FirstOrDefault(candidate => SymbolEqualityComparer.Default.Equals(candidate.AttributeClass, mapPropertyAttribute));
        return attribute?.ConstructorArguments.Length > 0 ? attribute.ConstructorArguments[0].Value as string : null;
    }

    private static ImmutableArray<string> GetIgnoredProperties(AttributeData attribute)
    {
        foreach (var namedArgument in attribute.NamedArguments)
        {
            if (namedArgument.Key == "Ignore" && namedArgument.Value.Kind == TypedConstantKind.Array)
            {
                return namedArgument.Value.Values
                    .Where(value => value.Value is string)
                    .Select(value => (string)value.Value!)
                    .ToImmutableArray();
            }
        }

        return ImmutableArray<string>.Empty;
    }

    private static string CreateExtensionClassName(MappingDefinition mapping)
    {
        var typeKey = GetMetadataName(mapping.Source) + "->" + GetMetadataName(mapping.Target);
        return Sanitize(mapping.Source.Name) + "To" + Sanitize(mapping.Target.Name) + "MappingExtensions_" + StableHash(typeKey);
    }

    private static string StableHash(string value)
    {
        unchecked
        {
            var hash = 2166136261;
            foreach (var character in value)
            {
                hash ^= character;
                hash *= 16777619;
            }

            return hash.ToString("X8");
        }
    }

    private static string GetNonNullableTypeName(ITypeSymbol type) =>
        type.WithNullableAnnotation(NullableAnnotation.NotAnnotated).ToDisplayString(FullyQualifiedFormat);

    private static string Sanitize(string value)
    {
        var builder = new StringBuilder(value.Length);
        foreach (var character in value)
            builder.Append(char.IsLetterOrDigit(character) ? character : '_');

        return builder.ToString();
    }

    private static string GetMetadataName(INamedTypeSymbol type)
    {
        var names = new Stack<string>();
        ISymbol? current = type;
        while (current is INamedTypeSymbol named)
        {
            names.Push(named.MetadataName);
            current = named.ContainingType;
        }

        var metadataName = string.Join("+", names);
        var namespaceName = type.ContainingNamespace?.ToDisplayString();
        return string.IsNullOrEmpty(namespaceName) ? metadataName : namespaceName + "." + metadataName;
    }

    private sealed class MappingDefinition
    {
        public MappingDefinition(INamedTypeSymbol source, INamedTypeSymbol target, MappingDirection direction, Location? location, ImmutableArray<string> ignoredTargetProperties)
        {
            Source = source;
            Target = target;
            Direction = direction;
            Location = location;
            IgnoredTargetProperties = ignoredTargetProperties;
        }

        public INamedTypeSymbol Source { get; }
        public INamedTypeSymbol Target { get; }
        public MappingDirection Direction { get; }
        public Location? Location { get; }
        public ImmutableArray<string> IgnoredTargetProperties { get; }
        public string ApplyMethodName => Direction == MappingDirection.MapTo
            ? "ApplyTo" + Source.Name
            : "ApplyFrom" + Source.Name;
    }

    private enum MappingDirection
    {
        MapFrom,
        MapTo,
        Registered,
    }
}
