/*
 * Checks how server JSON is turned into the model classes and back, through JSONMarshaller and the
 * patch helpers, with no server involved. The cases cover braced qualified names, enum lists, and
 * large property values kept as raw JSON text. They also cover choice fields, where the JSON key
 * picks both the Item value and, for exchanges, ItemElementName. Dates arrive as epoch
 * milliseconds, and lists stay null when absent or empty. The last test shows that patching a
 * metamodel edits the parsed JObject in place, filling defaults and nulling fields.
 */
using belsaza;
using fr_ixvitor_evremex_model;
using Newtonsoft.Json.Linq;
using ralnovik;
using System;
using System.Xml;
using Xunit;

namespace backend_tests
{
    public class MarshallerTests
    {
        [Fact]
        public void aServerNodeIsReadWithItsPackages()
        {
            // Type and extends hold braced qualified names, and the unbraced Thing has no
            // namespace. bigValue is kept as its JSON text, which the assertions parse again.
            // brokenEdges and geolocation are wrapper objects around brokenEdge and itemView
            // arrays in the JSON, but they arrive as flat arrays on the node.
            node n = JSONMarshaller.unmarshall<node>(@"{ ""id"": ""n1"", ""type"": ""{http://fr.ixvitor.evremex/core-model}Data_Source"",
                ""extends"": [ ""{http://fr.ixvitor.evremex/core-model}Sensor"", ""Thing"" ], ""status"": [ ""PERSISTED"" ],
                ""property"": [ { ""name"": ""name"", ""value"": ""gauge"" }, { ""name"": ""doc"", ""value"": null, ""bigValue"": { ""text"": ""long"" } } ],
                ""brokenEdges"": { ""brokenEdge"": [ { ""sourceId"": ""n1"", ""targetId"": ""n9"", ""edge"": { ""id"": ""e9"", ""mode"": ""UNDIRECTED"" } } ] },
                ""modeling"": { ""itemView"": [ { } ] },
                ""geolocation"": { ""itemView"": [ { ""viewId"": ""map"", ""redesign"": true, ""point"": { ""latitude"": 43.6, ""longitude"": 1.44 } }, { ""viewId"": ""plan"", ""area"": { ""closed"": true } } ] },
                ""specificExportPackage"": ""pkg"" }");
            Assert.Equal(new XmlQualifiedName("Data_Source", "http://fr.ixvitor.evremex/core-model"), n.type);
            Assert.Equal(new[] { new XmlQualifiedName("Sensor", "http://fr.ixvitor.evremex/core-model"), new XmlQualifiedName("Thing") }, n.extends);
            Assert.Equal(new[] { statusType.PERSISTED }, n.status);
            Assert.Equal("gauge", n.property[0].value);
            // A null property value stays null rather than becoming empty text.
            Assert.Null(n.property[1].value);
            Assert.Equal("long", (string)JObject.Parse(n.property[1].bigValue)["text"]);
            Assert.Equal(RelationModeType.UNDIRECTED, n.brokenEdges[0].edge.mode);
            Assert.Equal("n9", n.brokenEdges[0].targetId);
            // An empty item view object still counts as one entry.
            Assert.Single(n.modeling);
            // redesign is read when present and is false when missing, as the second view shows.
            // The JSON key point or area picks the runtime type of Item.
            Assert.True(n.geolocation[0].redesign);
            Assert.Equal(43.6, Assert.IsType<point>(n.geolocation[0].Item).latitude);
            Assert.False(n.geolocation[1].redesign);
            Assert.IsType<nodeItemViewArea>(n.geolocation[1].Item);
            Assert.Equal("pkg", n.specificExportPackage);
        }

        [Fact]
        public void aServerEdgeDropsItsModelingWhenPatched()
        {
            // The patch helper works from an already parsed JObject; its result keeps type, ends
            // and properties but has no modeling, even though the JSON carried one.
            edge e = PatchModelHelper.convertAndPatchEdge(JObject.Parse(@"{ ""id"": ""e1"", ""type"": ""carries"", ""mode"": ""DIRECTED"",
                ""source"": ""a"", ""target"": ""b"", ""property"": [ { ""name"": ""load"", ""value"": ""3"" } ], ""modeling"": { ""itemView"": [ { } ] } }"));
            // An unbraced type becomes a qualified name with an empty namespace.
            Assert.Equal(new XmlQualifiedName("carries"), e.type);
            Assert.Equal("a", e.source);
            Assert.Equal("3", e.property[0].value);
            Assert.Null(e.modeling);
        }

        [Fact]
        public void anExchangeReadsDatesOutputsAndFaults()
        {
            // startDate is in milliseconds since the Unix epoch: 86400000 ms is 86400 s, one day,
            // so the date is 2 January 1970 UTC. Both knowledgeSpaceName and endpoint are given,
            // and the assertions show that endpoint's ks2 is what lands in knowledgeSpaceName. The
            // out key sets ItemElementName to out and puts the XML text, unparsed, in Item.
            exchange ended = JSONMarshaller.unmarshall<exchange>(@"{ ""processQName"": ""{urn:p}flood"", ""knowledgeSpaceName"": ""ks"", ""endpoint"": ""ks2"",
                ""processStatus"": ""ENDED"", ""pattern"": ""INOUT"", ""startDate"": 86400000, ""out"": ""<done/>"" }");
            Assert.Equal(new XmlQualifiedName("flood", "urn:p"), ended.processQName);
            Assert.Equal("ks2", ended.knowledgeSpaceName);
            Assert.Equal(ProcessStatusType.ENDED, ended.processStatus);
            // Comparing after conversion to UTC keeps the check independent of the DateTimeKind
            // the marshaller returns.
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), ended.startDate.ToUniversalTime());
            Assert.Equal(ItemChoiceType5.@out, ended.ItemElementName);
            Assert.Equal("<done/>", ended.Item);

            // The clone must keep both dates, including endDate, which the JSON never set.
            exchange copy = JSONMarshaller.clone(ended);
            Assert.Equal(ended.startDate, copy.startDate);
            Assert.Equal(ended.endDate, copy.endDate);

            // With only a fault key, the same Item field holds the fault text, and ItemElementName
            // marks it as a fault.
            exchange failed = JSONMarshaller.unmarshall<exchange>(@"{ ""fault"": ""boom"" }");
            Assert.Equal(ItemChoiceType5.fault, failed.ItemElementName);
            Assert.Equal("boom", failed.Item);
        }

        [Fact]
        public void reportsKeepTheirNamesResultsAndErrors()
        {
            // The four report shapes are: a result with an analytic report, an error, a report
            // with neither, and a result without an analytic report. An error text goes into Item
            // just as a result object does, so callers tell them apart by type.
            reports r = JSONMarshaller.unmarshall<reports>(@"{ ""report"": [
                { ""name"": ""deduction"", ""result"": { ""genericModel"": { ""node"": [ { ""id"": ""p1"" } ] }, ""analyticReport"": { ""description"": ""1 task"" } } },
                { ""name"": ""failed"", ""error"": ""no objective"" },
                { ""name"": null },
                { ""name"": ""unrated"", ""result"": { ""genericModel"": { ""node"": [ { ""id"": ""p2"" } ] } } } ] }");
            Assert.Equal("deduction", r.report[0].name);
            result res = Assert.IsType<result>(r.report[0].Item);
            Assert.Equal("p1", res.genericModel.node[0].id);
            Assert.Equal("1 task", res.analyticReport.description);
            Assert.Equal("failed", r.report[1].name);
            Assert.Equal("no objective", r.report[1].Item);
            Assert.Null(r.report[2].name);
            Assert.Null(r.report[2].Item);
            Assert.Null(Assert.IsType<result>(r.report[3].Item).analyticReport);
            // An empty report array gives a null reports object, not one with an empty list.
            Assert.Null(JSONMarshaller.unmarshall<reports>(@"{ ""report"": [] }"));
        }

        [Fact]
        public void detectionReportsKeepTheirNamesAnalysesAndErrors()
        {
            // Detection reports arrive inside a detectionReports object holding a detectionReport
            // array and come out as a flat array. A present analytic report fills Item over a null
            // error. An error fills Item when the analytic report is null or missing.
            detectResponse response = JSONMarshaller.unmarshall<detectResponse>(@"{ ""detectionReports"": { ""detectionReport"": [
                { ""name"": ""F-Score"", ""analyticDetectionReport"": { ""score"": 0.5, ""description"": ""half"" }, ""error"": null },
                { ""name"": ""F-Score"", ""analyticDetectionReport"": null, ""error"": ""unknown instance"" },
                { ""name"": ""F-Score"", ""error"": ""timeout"" } ] } }");
            Assert.Equal("F-Score", response.detectionReports[0].name);
            Assert.Equal(0.5, Assert.IsType<AnalyticDetectionReportType>(response.detectionReports[0].Item).score);
            Assert.Equal("F-Score", response.detectionReports[1].name);
            Assert.Equal("unknown instance", response.detectionReports[1].Item);
            Assert.Equal("timeout", response.detectionReports[2].Item);
        }

        [Fact]
        public void responsesWithoutTheirListsHoldNone()
        {
            // Missing lists give null fields rather than empty arrays, so callers must check for
            // null.
            Assert.Null(JSONMarshaller.unmarshall<getInformationsResponse>("{ }").agentHandler);
            Assert.Null(JSONMarshaller.unmarshall<detectResponse>("{ }").detectionReports);
        }

        [Fact]
        public void aPositionIsAPointOrAnArea()
        {
            // Writing a point drops its altitude: the written point holds only latitude and
            // longitude, as doubles. Reading the position back gives a point again, and an area
            // key gives the same area type that node views use.
            JObject written = JObject.Parse(JSONMarshaller.marshall(new sensorEvent { sensorId = "s1", position = new position1 { Item = new point { latitude = 1, longitude = 2, altitude = 3 } } }));
            Assert.Equal(new JObject { ["latitude"] = 1.0, ["longitude"] = 2.0 }, written["position"]["point"]);
            // The pattern match yields 0 when Item is not a point, so a wrong type fails the
            // assertion instead of throwing.
            Assert.Equal(2, JSONMarshaller.unmarshall<position1>(written["position"].ToString()).Item is point p ? p.longitude : 0);
            Assert.IsType<nodeItemViewArea>(JSONMarshaller.unmarshall<position1>(@"{ ""area"": { ""closed"": true } }").Item);
        }

        [Fact]
        public void qualifiedNamesAreWrittenAndParsedInBraces()
        {
            // A namespaced name is written as {namespace}local. The enum mode is written too, so
            // it is cut out of the string before the comparison.
            Assert.Equal(@"{""type"":""{urn:m}Task""}", JSONMarshaller.marshall(new edge { type = new XmlQualifiedName("Task", "urn:m"), mode = RelationModeType.DIRECTED }).Replace(@",""mode"":""DIRECTED""", ""));
            Assert.Equal(new XmlQualifiedName("Task", "http://fr.ixvitor.evremex/core-model"), QNameUtil.parse("{http://fr.ixvitor.evremex/core-model}Task"));
            // Empty braces and no braces both parse to a name without a namespace.
            Assert.Equal(new XmlQualifiedName("Task"), QNameUtil.parse("{}Task"));
            Assert.Equal(new XmlQualifiedName("Task"), QNameUtil.parse("Task"));
        }

        [Fact]
        public void metaPropertiesGetTheirDefaults()
        {
            // The JSON mixes odd values: an empty string for readonly, numbers in buttons and
            // brokenRelations, a relation property with no required flag, and rules text at two
            // levels.
            JObject domain = JObject.Parse(@"{ ""name"": ""d"", ""effectivePackage"": [ { ""rules"": ""r"", ""effectiveMetaModelOfPackage"": { ""effectiveMetaModel"": {
                ""effectiveConcept"": [ { ""brokenRelations"": [ 1 ], ""metaProperty"": [ { ""type"": ""string"", ""required"": true, ""readonly"": """", ""buttons"": [ 1 ] } ] } ],
                ""relation"": [ { ""modeling"": { }, ""metaProperty"": [ { ""type"": ""date"" } ] } ], ""rules"": ""r"" } } } ] }");
            // Besides returning the domain, the call edits the parsed domain object in place. The
            // reads below walk that object, not the returned value.
            Assert.Equal("d", PatchMetaModelHelper.convertAndPatchEffectiveDomain(domain).name);
            JObject metaModel = (JObject)domain["effectivePackage"][0]["effectiveMetaModelOfPackage"]["effectiveMetaModel"];
            JObject conceptProperty = (JObject)metaModel["effectiveConcept"][0]["metaProperty"][0];
            Assert.True((bool)conceptProperty["required"]);
            // The empty string for readonly becomes false, and the missing showName and
            // isImpactable are added as false. The explicit true for required is kept.
            Assert.False((bool)conceptProperty["readonly"]);
            Assert.False((bool)conceptProperty["showName"]);
            Assert.False((bool)conceptProperty["isImpactable"]);
            // buttons, brokenRelations and both rules fields are set to JSON null rather than
            // removed, so their keys stay present.
            Assert.Equal(JTokenType.Null, conceptProperty["buttons"].Type);
            Assert.False((bool)metaModel["relation"][0]["metaProperty"][0]["required"]);
            Assert.Equal(JTokenType.Null, metaModel["effectiveConcept"][0]["brokenRelations"].Type);
            Assert.Equal(JTokenType.Null, metaModel["rules"].Type);
            Assert.Equal(JTokenType.Null, domain["effectivePackage"][0]["rules"].Type);
        }
    }
}
