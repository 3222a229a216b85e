/*
 * Asynchronous contract for a graph model store: pushing a model, pushing and pulling one back,
 * reloading by package name, querying nodes by types, properties and status or by a Cypher string,
 * and fetching or removing single nodes and edges by id.
 */
using obtaza;
using fr_ixvitor_evremex_model;
using obtaza_listeners;
using System;
using System.Xml;
using System.Threading.Tasks;

namespace obtaza
    {
    public interface IModels
    {
        Task push(genericModel model);

        Task<genericModel> pushpull(genericModel model, XmlQualifiedName packageQName = null);

        Task<genericModel> reload(XmlQualifiedName packageQName = null);

        Task<node[]> getNodesByTypesAndOrProperties(XmlQualifiedName[] types, property[] properties, statusType node_status);

        Task<genericModel> query(String cypherQuery);

        Task<node> getNodeById(String id);

        Task<edge> getEdgeById(String id);

        Task<node> removeNodeById(String id);

        Task<edge> removeEdgeById(String id);
    }
}
