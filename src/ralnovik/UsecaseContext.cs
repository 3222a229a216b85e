/*
 * Stores a knowledge space name, collaboration name, rioxoAddress, project node and
 * effectiveDomain, all set by the constructor with no setters afterward.
 */
using fr_ixvitor_evremex_model;
using System;

namespace ralnovik
{
    public class UsecaseContext
    {
        /// <summary>
        /// Together with collaborationName this forms the key SystemUser.addUsecaseContext uses to
        /// replace an older context.
        /// </summary>
        private String knowledgeSpaceName;
        private String collaborationName;
        private String rioxoAddress;
        /// <summary>
        /// The getters return the stored node and domain objects themselves, so changes made
        /// through them show here.
        /// </summary>
        private node project;
        private effectiveDomain effectiveDomain;

        public UsecaseContext(String knowledgeSpaceName, String collaborationName, String rioxoAddress, node project, effectiveDomain effectiveDomain)
        {
            this.knowledgeSpaceName = knowledgeSpaceName;
            this.collaborationName = collaborationName;
            this.rioxoAddress = rioxoAddress;
            this.project = project;
            this.effectiveDomain = effectiveDomain;
        }

        public String getKnowledgeSpaceName()
        {
            return knowledgeSpaceName;
        }

        public String getCollaborationName()
        {
            return collaborationName;
        }

        public node getProject()
        {
            return project;
        }

        public effectiveDomain getEffectiveDomain()
        {
            return effectiveDomain;
        }
    }
}
