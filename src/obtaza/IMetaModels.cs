/*
 * Asynchronous contract for use-case definitions: listing the predefined ones, finding one by
 * name, loading it into a collaboration, checking whether it is already loaded, fetching a context
 * by knowledge space and collaboration, and setting the project mode.
 */
using fr_ixvitor_evremex_model;
using ralnovik;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace obtaza
{
    public interface IMetaModels
    {
        Task<List<completeUsecaseDefinition>> getPredefinedUsecaseDefinitions(Boolean update = false);
        Task<completeUsecaseDefinition> findPredefinedUsecaseDefinitionByName(String name);
        Task<UsecaseContext> loadUsecase(completeUsecaseDefinition ucDef, String collaborationName, Boolean reload = false);

        Task<Boolean> isAlreadyLoadedUsecase(completeUsecaseDefinition ucDef, String collaborationName);

        Task<UsecaseContext> getUsecaseContext(String knowledgeSpaceName, String collaborationName);

        Task setProjectMode(ProjectMode mode);
    }
}
