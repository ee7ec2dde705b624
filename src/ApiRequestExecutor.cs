/*
 * Specializes the generic request executor for the API query and command DTO types, passing its
 * three dependencies to the base class and adding nothing else.
 */
using System;
using OrgStructure.Common.Requests;
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.Queries;

namespace OrgStructure
{
    internal class ApiRequestExecutor : RequestExecutor<QueryApiDto, CommandApiDto>
    {
        public ApiRequestExecutor(
            RequestResolver requestResolver,
            IServiceProvider serviceProvider,
            RequestPipelineResolver pipelineResolver
        )
            : base(requestResolver, serviceProvider, pipelineResolver) { }
    }
}
