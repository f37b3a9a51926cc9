/*
 * Portuguese user-facing validation messages as string constants, named by subject prefix
 * (address, document, email, name, password, user) and then by failure kind. Because they are
 * const, each value is copied into the calling assemblies at compile time. Editing a message
 * therefore takes effect only after those assemblies are rebuilt.
 */
namespace Belnero.Shared.Exceptions;

public static class ResourceMessageException
{
    public const string ADDRESS_CITY_EMPTY = "A cidade deve ser informada.";
    public const string ADDRESS_COUNTRY_EMPTY = "O país deve ser informado.";
    public const string ADDRESS_NEIGHBORHOOD_EMPTY = "O bairro deve ser informado.";
    public const string ADDRESS_NUMBER_EMPTY = "O número do endereço deve ser informado.";
    public const string ADDRESS_STATE_EMPTY = "O estado deve ser informado.";
    public const string ADDRESS_ZIPCODE_EMPTY = "O CEP deve ser informado.";
    /// <summary>
    /// The zip code has two messages: EMPTY is for a missing value and INVALID for one that is
    /// present but rejected.
    /// </summary>
    public const string ADDRESS_ZIPCODE_INVALID = "O CEP informado é inválido.";
    public const string DOCUMENT_COUNTRY_EMPTY = "O país do documento deve ser informado.";
    public const string DOCUMENT_INVALID = "O documento informado é inválido.";
    public const string DOCUMENT_ISSUER_EMPTY = "O órgão emissor do documento deve ser informado.";
    public const string DOCUMENT_ISSUE_DATE_INVALID = "A data de emissão do documento é inválida.";
    public const string DOCUMENT_NUMBER_EMPTY = "O número do documento deve ser informado.";
    public const string DOCUMENT_STATUS_EMPTY = "A situação do documento deve ser informada.";
    public const string DOCUMENT_TYPE_EMPTY = "O tipo do documento deve ser informado.";
    public const string EMAIL_NOT_VALID = "O e-mail informado é inválido.";
    public const string NAME_EMPTY = "O nome deve ser informado.";
    public const string PASSWORD_EMPTY = "A senha deve ser informada.";
    /// <summary>
    /// This is the one message here that reports a conflict rather than a field-level validation
    /// failure.
    /// </summary>
    public const string USER_ALREADY_EXISTS = "Já existe um usuário com este e-mail.";
    public const string USER_EMAIL_EMPTY = "O e-mail deve ser informado.";
}
