/*
 * Holds a token and node id for one user plus a list of usecase contexts; the most recently added
 * context is the current one, or null when there is none.
 */
using System;
using System.Collections.Generic;

namespace ralnovik
{
    public class SystemUser
    {
        private String token;
        private String nodeId;
        private List<UsecaseContext> usecaseContexts = new List<UsecaseContext>();

        public SystemUser(String token, String nodeId)
        {
            this.token = token;
            this.nodeId = nodeId;
        }

        public String getToken()
        {
            return token;
        }

        public String getNodeId()
        {
            return nodeId;
        }

        public void addUsecaseContext(UsecaseContext usecaseContext)
        {
            // Drops any context with the same knowledge space and collaboration names before
            // appending, so each pair appears once; e.g. adding P, Q and then P again leaves Q
            // followed by the new P.
            usecaseContexts.RemoveAll(c => c.getKnowledgeSpaceName() == usecaseContext.getKnowledgeSpaceName() && c.getCollaborationName() == usecaseContext.getCollaborationName());
            usecaseContexts.Add(usecaseContext);
        }

        public UsecaseContext getUsecaseContext()
        {
            if (usecaseContexts.Count == 0)
            {
                return null;
            }
            return usecaseContexts[usecaseContexts.Count - 1];
        }
    }
}
