namespace OrgStructure.Common.DTOs;

public interface IRequestDTO
{
    /// <summary>
    /// Matches RequestDescriptor.RequestName of the handler that serves the request.
    /// </summary>
    string RequestName { get; }
}
