namespace Belnero.Shared.Communication;

// DevOpsRepositoryPipelinesUseCases imports this namespace; the contracts live in Belnero.Shared.Communication.Contracts.
public static class CommunicationNamespace;
