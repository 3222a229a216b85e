/*
 * Converts model objects to and from JSON text with Json.NET. marshall, unmarshall and clone each
 * build their own serializer through initializeSerializer, which registers the nested converters
 * below. Most converters read by loading a JObject and copying known keys into a new model
 * instance. Nested parts are handed back to unmarshall, so registered converters apply again, or
 * to the static convertJson* helpers and PatchModelHelper. Most converters write through a
 * separate serializer that holds only the enum, date and QName converters, then emit the re-parsed
 * result as raw text; the item-view, position and QName converters build their output by hand.
 */
using fr_ixvitor_evremex_model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using ralnovik;

namespace belsaza
{
    /// <summary>
    /// Static entry points plus the converter classes and helpers they register. Every public
    /// method creates a fresh JsonSerializer per call, so no serializer state is shared between
    /// calls.
    /// </summary>
    public class JSONMarshaller
    {
        /// <summary>
        /// Serializes obj into a StringWriter with the shared settings. Null-valued members are
        /// omitted, and enums are written as their names through StringEnumConverter. Registered
        /// converters replace the default output for their types wherever those types appear in the
        /// graph.
        /// </summary>
        public static String marshall<T>(T obj) where T : new()
        {
            JsonSerializer defaultserializer = new JsonSerializer();
            initializeSerializer(defaultserializer);
            String str = null;
            using (StringWriter sw = new StringWriter())
            {
                defaultserializer.Serialize(sw, obj);
                str = sw.ToString();
            }

            return str;
        }

        /// <summary>
        /// Wraps the string in a JsonTextReader and lets the configured serializer build a T. Keys
        /// that match no member are skipped because MissingMemberHandling is Ignore. Any registered
        /// converter takes over reading for its type, including nested values.
        /// </summary>
        public static T unmarshall<T>(String json) where T : new()
        {
            JsonSerializer defaultserializer = new JsonSerializer();
            initializeSerializer(defaultserializer);
            JsonTextReader reader = new JsonTextReader(new StringReader(json));

            return defaultserializer.Deserialize<T>(reader);            


        }

        /// <summary>
        /// Deep-copies obj by writing it to JSON and reading it back with the same settings.
        /// Members that were null are omitted on write, so in the copy they keep whatever value T's
        /// constructor gives them. Anything the converters do not read back is lost.
        /// </summary>
        public static T clone<T>(T obj) where T : new()
        {
            String json = marshall(obj);
            return unmarshall<T>(json);
        }



        /// <summary>
        /// Applies the settings that marshall and unmarshall share. Each converter added here is
        /// consulted for its own model type anywhere in the object graph, so every nested
        /// unmarshall call inside a converter also goes through this list.
        /// </summary>
        private static void initializeSerializer(JsonSerializer serializer)
        {
            /*Sets the null handling to ignore, i.e., null values
            are not priented at sent to stdout/file (~ defaults).*/
            serializer.NullValueHandling = NullValueHandling.Ignore;
            /*Tells the serializer to skip over missing members when
              deserializing a JSON stream.*/
            serializer.MissingMemberHandling = MissingMemberHandling.Ignore;
            /*Adds the custom converter for handling enumeration
              types requested on "cp" fields to the parser.*/
            serializer.Converters.Add(new StringEnumConverter());
            /*Adds the ISO DateTime converter for handling date/time
              types requested on "cp" fields to the parser.*/
            serializer.Converters.Add(new IsoDateTimeConverter());
            /*Adds the custom converter for handling QNames requested
              on ComponentPath (cp) fields to the parser, written as
              "{namespace}localName".*/
            serializer.Converters.Add(new QNameJsonConverter());
            /*Adds the customer converter for handling a list of
              ItemView nodeItemView elements for GeoLoc and
              Modeling..*/
            serializer.Converters.Add(new NodeItemViewArrayJsonConverter());
            /*Adds the customer converter for handling a position on
              a geoloc element.*/
            serializer.Converters.Add(new Position1JsonConverter());
            // The converters from here on each handle one response, report, node or exchange type.
            // Most of them read by hand and write through the default contract.
            serializer.Converters.Add(new ReportsJsonConverter());
            serializer.Converters.Add(new AgentHandlerDataSourceModelJsonConverter());
            serializer.Converters.Add(new SynchronizeResponseJsonConverter());
            serializer.Converters.Add(new GetInformationsResponseJsonConverter());
            serializer.Converters.Add(new DetectionResponseJsonConverter());
            serializer.Converters.Add(new DetectionReportJsonConverter());
            serializer.Converters.Add(new NodeJsonConverter());
            serializer.Converters.Add(new ExchangeJsonConverter());
        }


        /// <summary>
        /// Maps an XmlQualifiedName to a single JSON string. A namespace is written in braces
        /// before the local name, and QNameUtil.parse is used to read that form back.
        /// </summary>
        public class QNameJsonConverter : JsonConverter<System.Xml.XmlQualifiedName>
        {
            public override System.Xml.XmlQualifiedName ReadJson(JsonReader reader, Type objectType, System.Xml.XmlQualifiedName existingValue, bool hasExistingValue, JsonSerializer serializer)
            {

                // The current token's value is cast to String and passed to QNameUtil.parse. The
                // token is expected to be a JSON string such as "{urn:a}b".
                return QNameUtil.parse((String)reader.Value);
            }

            public override void WriteJson(JsonWriter writer, System.Xml.XmlQualifiedName value, JsonSerializer serializer)
            {
                // When the value is null, nothing is written by this method.
                if (value != null)
                {
                    // With namespace "urn:a" and name "b" the output is "{urn:a}b". With an empty
                    // namespace it is just "b".
                    if (!String.IsNullOrEmpty(value.Namespace))
                    {

                        writer.WriteValue("{" + value.Namespace + "}" + value.Name);
                    }
                    else
                    {
                        writer.WriteValue(value.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a getInformationsResponse by copying only its agentHandler array. Writes it with
        /// the default contract.
        /// </summary>
        public class GetInformationsResponseJsonConverter : JsonConverter<getInformationsResponse>
        {
            public override getInformationsResponse ReadJson(JsonReader reader, Type objectType, getInformationsResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                getInformationsResponse getInformationsResponse = null;
                // A token other than an object start yields null. An object yields a new response
                // even when it has no agentHandler entries.
                if (reader.TokenType == JsonToken.StartObject)
                {
                    getInformationsResponse = new getInformationsResponse();
                    JObject item = JObject.Load(reader);

                    // The agentHandler array stays unset when the key is absent or the array is
                    // empty (HasValues is false). Each element must be a JSON object, or the cast
                    // below throws.
                    if (item["agentHandler"] != null && item["agentHandler"].HasValues)
                    {
                        JArray jsonAgentHandlers = (JArray)item["agentHandler"];
                        agentHandler[] tmpAgentHandlers = new agentHandler[jsonAgentHandlers.Count];
                        int idx = 0;
                        foreach (JToken jsonAgent in jsonAgentHandlers)
                        {
                            // Each element is re-serialized to text and read through unmarshall,
                            // so converters registered for types inside agentHandler still apply.
                            agentHandler tmpAgentHandler = unmarshall<agentHandler>(((JObject)jsonAgent).ToString());
                            tmpAgentHandlers[idx] = tmpAgentHandler;
                            idx += 1;
                        }
                        getInformationsResponse.agentHandler = tmpAgentHandlers;
                    }
                }

                return getInformationsResponse;
            }


            /// <summary>
            /// A separate serializer is built here without this converter. Serializing value with
            /// the incoming serializer would call this WriteJson again for the same object without
            /// end. The trade-off is that nested types use the default contract rather than their
            /// custom converters.
            /// </summary>
            public override void WriteJson(JsonWriter writer, getInformationsResponse value, JsonSerializer s)
            {
                // Only the enum, ISO date and QName converters are registered, matching those in
                // initializeSerializer. Null handling is set the same way as in
                // initializeSerializer.
                JsonSerializer jsonserializer = new JsonSerializer();
                jsonserializer.Converters.Add(new StringEnumConverter());
                jsonserializer.Converters.Add(new IsoDateTimeConverter());
                jsonserializer.Converters.Add(new QNameJsonConverter());
                jsonserializer.NullValueHandling = NullValueHandling.Ignore;
                jsonserializer.MissingMemberHandling = MissingMemberHandling.Ignore;
                String str = null;
                using (StringWriter sw = new StringWriter())
                {
                    jsonserializer.Serialize(sw, value);
                    str = sw.ToString();
                }
                // The text is parsed into a JObject and written raw. This requires the serialized
                // value to be a JSON object, and the emitted text uses JObject.ToString's indented
                // layout whatever the outer writer's formatting is.
                writer.WriteRawValue(JObject.Parse(str).ToString());

            }
        }

        /// <summary>
        /// Reads a synchronizeResponse from its "node" key only. Writes it through the default
        /// contract in the same way as the other response converters.
        /// </summary>
        public class SynchronizeResponseJsonConverter : JsonConverter<synchronizeResponse>
        {
            public override synchronizeResponse ReadJson(JsonReader reader, Type objectType, synchronizeResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                synchronizeResponse synchronizeResponse = null;
                if (reader.TokenType == JsonToken.StartObject)
                {
                    synchronizeResponse = new synchronizeResponse();
                    JObject item = JObject.Load(reader);
                    // The "node" token is cast to JObject (null when the key is absent) and handed
                    // to PatchModelHelper.convertAndPatchNode. The result goes into Item.
                    synchronizeResponse.Item = PatchModelHelper.convertAndPatchNode((JObject)item["node"]);
                }

                return synchronizeResponse;
            }


            public override void WriteJson(JsonWriter writer, synchronizeResponse value, JsonSerializer s)
            {
                JsonSerializer jsonserializer = new JsonSerializer();
                jsonserializer.Converters.Add(new StringEnumConverter());
                jsonserializer.Converters.Add(new IsoDateTimeConverter());
                jsonserializer.Converters.Add(new QNameJsonConverter());
                jsonserializer.NullValueHandling = NullValueHandling.Ignore;
                jsonserializer.MissingMemberHandling = MissingMemberHandling.Ignore;
                String str = null;
                using (StringWriter sw = new StringWriter())
                {
                    jsonserializer.Serialize(sw, value);
                    str = sw.ToString();
                }
                writer.WriteRawValue(JObject.Parse(str).ToString());
            }
        }

        /// <summary>
        /// Reads a dataSourceModel by building its node through PatchModelHelper from the "node"
        /// key. Other keys in the object are not read.
        /// </summary>
        public class AgentHandlerDataSourceModelJsonConverter : JsonConverter<dataSourceModel>
        {
            public override dataSourceModel ReadJson(JsonReader reader, Type objectType, dataSourceModel existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                dataSourceModel dataSourceModel = null;
                if (reader.TokenType == JsonToken.StartObject)
                {
                    dataSourceModel = new dataSourceModel();
                    JObject item = JObject.Load(reader);
                    // The same node-patching path as synchronizeResponse, so both types get their
                    // node built in the same way.
                    dataSourceModel.node = PatchModelHelper.convertAndPatchNode((JObject)item["node"]);
                }

                return dataSourceModel;
            }


            public override void WriteJson(JsonWriter writer, dataSourceModel value, JsonSerializer s)
            {
                JsonSerializer jsonserializer = new JsonSerializer();
                jsonserializer.Converters.Add(new StringEnumConverter());
                jsonserializer.Converters.Add(new IsoDateTimeConverter());
                jsonserializer.Converters.Add(new QNameJsonConverter());
                jsonserializer.NullValueHandling = NullValueHandling.Ignore;
                jsonserializer.MissingMemberHandling = MissingMemberHandling.Ignore;
                String str = null;
                using (StringWriter sw = new StringWriter())
                {
                    jsonserializer.Serialize(sw, value);
                    str = sw.ToString();
                }
                writer.WriteRawValue(JObject.Parse(str).ToString());
            }
        }
    

        /// <summary>
        /// Reads a reports object whose "report" array holds entries that carry either a result or
        /// an error. Writes it with the default contract.
        /// </summary>
        public class ReportsJsonConverter : JsonConverter<reports>
        {
            public override reports ReadJson(JsonReader reader, Type objectType, reports existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                reports reports = null;
                if (reader.TokenType == JsonToken.StartObject)
                {
                    JObject item = JObject.Load(reader);
                    // Null is returned, not an empty reports, when "report" is missing or empty.
                    // The same happens when the token is not an object.
                    if((item.ContainsKey("report") && item.GetValue("report").HasValues))
                    {
                        reports = new reports();
                        JArray jsonReports = (JArray)item["report"];
                        report[] tmpReports = new report[jsonReports.Count];
                        reports.report = tmpReports;
                        int idx = 0;
                        // The loop variable is typed JObject, so any array element that is not an
                        // object throws an InvalidCastException.
                        foreach (JObject jsonReport in jsonReports)
                        {
                            report tmpReport = new report();
                            if (jsonReport.ContainsKey("name") && jsonReport.GetValue("name").Type != JTokenType.Null)
                            {
                                tmpReport.name = jsonReport["name"].ToString();
                            }
                            // A result with content takes priority. The error string is read only
                            // when result is absent or empty, so an entry can carry a result or an
                            // error but not both.
                            if (jsonReport.ContainsKey("result") && jsonReport.GetValue("result").HasValues)
                            {
                                JObject jsonResult = (JObject)jsonReport["result"];
                                result tmpResult = new result();
                                // genericModel goes through PatchModelHelper. analyticReport goes
                                // through unmarshall, so it uses the registered converters.
                                tmpResult.genericModel = PatchModelHelper.convertAndPatchGenericModel((JObject)jsonResult["genericModel"]);
                                if (jsonResult["analyticReport"] != null)
                                {
                                    tmpResult.analyticReport = unmarshall<analyticReport>(jsonResult["analyticReport"].ToString());
                                }
                                tmpReport.Item = tmpResult;
                            }
                            else if (jsonReport.ContainsKey("error") && jsonReport.GetValue("error").Type != JTokenType.Null)
                            {
                                // The error token's text becomes Item, so the same Item member
                                // holds either a result object or a string.
                                tmpReport.Item = jsonReport["error"].ToString();
                            }

                            tmpReports[idx] = tmpReport;
                            idx += 1;
                        }
                    }
                }

                return reports;
            }


            public override void WriteJson(JsonWriter writer, reports value, JsonSerializer s)
            {
                JsonSerializer jsonserializer = new JsonSerializer();
                jsonserializer.Converters.Add(new StringEnumConverter());
                jsonserializer.Converters.Add(new IsoDateTimeConverter());
                jsonserializer.Converters.Add(new QNameJsonConverter());
                jsonserializer.NullValueHandling = NullValueHandling.Ignore;
                jsonserializer.MissingMemberHandling = MissingMemberHandling.Ignore;
                String str = null;
                using (StringWriter sw = new StringWriter())
                {
                    jsonserializer.Serialize(sw, value);
                    str = sw.ToString();
                }
                writer.WriteRawValue(JObject.Parse(str).ToString());

            }
        }

        /// <summary>
        /// Converts nodeItemView arrays. Reading accepts either a bare JSON array or an object that
        /// wraps the array under "itemView". Writing always produces the bare array form.
        /// </summary>
        public class NodeItemViewArrayJsonConverter : JsonConverter<nodeItemView[]>
        {
            public override nodeItemView[] ReadJson(JsonReader reader, Type objectType, nodeItemView[] existingValue, bool hasExistingValue, JsonSerializer serializer)
            {                
                // Bare array form: each element is cast to JObject and converted by
                // convertJsonGeoLocItemView.
                if (reader.TokenType == JsonToken.StartArray)
                {
                    return JArray.Load(reader).Select(jsonItemView => convertJsonGeoLocItemView((JObject)jsonItemView)).ToArray();
                }
                // Wrapped form, e.g. {"itemView":[{...},{...}]}, gives a two-element array built
                // in the same way.
                if (reader.TokenType == JsonToken.StartObject)
                {
                    JObject item = JObject.Load(reader);
                    if ((item.ContainsKey("itemView") && item.GetValue("itemView").HasValues))
                    {
                        JArray jsonItemViews = (JArray)item["itemView"];
                        nodeItemView[] tmpItemViews = new nodeItemView[jsonItemViews.Count];
                        int idx=0;
                        foreach (JToken jsonItemView in jsonItemViews) {
                            nodeItemView tmpItemView = convertJsonGeoLocItemView((JObject)jsonItemView);
                            tmpItemViews[idx] = tmpItemView;
                            idx +=1;
                        }
                        return tmpItemViews;
                    }
                }
                // Reached for any other token, and for an object without a non-empty itemView
                // array.
                return null;


            }


            /// <summary>
            /// Builds each item view by hand. redesign and viewId are written, then one key named
            /// after the runtime type of Item.
            /// </summary>
            public override void WriteJson(JsonWriter writer, nodeItemView[] value, JsonSerializer serializer)
            {
                JArray jsonitemviews = new JArray();
                foreach (nodeItemView iv in value)
                {
                    JObject jObject = new JObject();
                    jsonitemviews.Add(jObject);
                    jObject["redesign"] = iv.redesign;
                    jObject["viewId"] = iv.viewId;
                    // The type checks select "point", "polyline", "area" or "predefinedShape",
                    // each written through marshall with the full settings. An Item of any other
                    // type, or null, leaves the object with only redesign and viewId. These key
                    // names are the ones convertJsonGeoLocItemView looks for.
                    object o = iv.Item;
                    if ((typeof(point).IsInstanceOfType(o)))
                    {
                        point p = (point)iv.Item;
                        jObject["point"] = JObject.Parse(marshall<point>(p));
                    }
                    else if ((typeof(nodeItemViewPolyline).IsInstanceOfType(o)))
                    {
                        nodeItemViewPolyline np = (nodeItemViewPolyline)iv.Item;
                        jObject["polyline"] = JObject.Parse(marshall<nodeItemViewPolyline>(np));
                    }
                    else if ((typeof(nodeItemViewArea).IsInstanceOfType(o)))
                    {
                        nodeItemViewArea na = (nodeItemViewArea)iv.Item;
                        jObject["area"] = JObject.Parse(marshall<nodeItemViewArea>(na));
                    }
                    else if ((typeof(nodeItemViewPredefinedShape).IsInstanceOfType(o)))
                    {
                        nodeItemViewPredefinedShape nps = (nodeItemViewPredefinedShape)iv.Item;
                        jObject["predefinedShape"] = JObject.Parse(marshall<nodeItemViewPredefinedShape>(nps));
                    }
                }
                // The array is written as raw indented text rather than token by token.
                writer.WriteRawValue(jsonitemviews.ToString());
            }
        }

        /// <summary>
        /// Reads and writes a position1 whose Item is either a point or a nodeItemViewArea, keyed
        /// as "point" or "area".
        /// </summary>
        public class Position1JsonConverter : JsonConverter<position1>
        {
            public override position1 ReadJson(JsonReader reader, Type objectType, position1 existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // A position1 is created before the token is checked. A non-object token therefore
                // returns an empty position rather than null.
                position1 position = new position1();
                if (reader.TokenType == JsonToken.StartObject)
                {
                    JObject item = JObject.Load(reader);
                    Console.WriteLine("voucou");
                    // A non-null point wins over area. area is only checked for presence, so an
                    // explicit JSON null under "area" is still handed to unmarshall.
                    if (item["point"] != null && item["point"].Type != JTokenType.Null)
                    {
                        position.Item = unmarshall<point>(item["point"].ToString());
                    }
                    else if (item["area"] != null)
                    {
                        position.Item = unmarshall<nodeItemViewArea>(item["area"].ToString());
                    }  
                    
                }

                return position;
            }


            /// <summary>
            /// Writes {"point":{...}} or {"area":{...}}, or an empty object when Item is neither
            /// type.
            /// </summary>
            public override void WriteJson(JsonWriter writer, position1 value, JsonSerializer serializer)
            {
                JObject jObject = new JObject();
                object o = value.Item;
                if ((typeof(point).IsInstanceOfType(o)))
                {
                    point p = (point)value.Item;
                    // These flags are set on the caller's point object itself. Json.NET treats a
                    // bool member named after another member plus "Specified" as the switch for
                    // writing that member. Latitude and longitude are therefore written and
                    // altitude is left out.
                    p.latitudeSpecified = true;
                    p.longitudeSpecified = true;
                    p.altitudeSpecified = false;
                    JObject pObj = JObject.Parse(marshall<point>(p));
                    // The flags are serialized as ordinary members too, so they are removed to
                    // keep only coordinate values in the output. Remove does nothing when a key is
                    // absent.
                    pObj.Remove("latitudeSpecified");
                    pObj.Remove("longitudeSpecified");
                    pObj.Remove("altitudeSpecified");
                    jObject.Add("point", pObj);
                }
                else if ((typeof(nodeItemViewArea).IsInstanceOfType(o)))
                {
                    nodeItemViewArea na = (nodeItemViewArea)value.Item;
                    JObject pObj = JObject.Parse(marshall<nodeItemViewArea>(na));
                    jObject.Add("area", pObj);

                }

                // The hand-built object is written raw, in indented form.
                writer.WriteRawValue(jObject.ToString());
            }
        }

        /// <summary>
        /// Reads a detectResponse whose JSON nests the reports two levels deep, as
        /// detectionReports.detectionReport. These are placed in the flat detectionReports array of
        /// the model.
        /// </summary>
        public class DetectionResponseJsonConverter : JsonConverter<detectResponse>
        {
            public override detectResponse ReadJson(JsonReader reader, Type objectType, detectResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                detectResponse detectResponse = null;
                if (reader.TokenType == JsonToken.StartObject)
                {
                    detectResponse = new detectResponse();
                    JObject item = JObject.Load(reader);
                    // Both levels must be present and non-empty. Otherwise detectionReports stays
                    // unset, but a detectResponse is still returned for any object token.
                    if (item["detectionReports"] != null && item["detectionReports"].HasValues && item["detectionReports"]["detectionReport"] != null && item["detectionReports"]["detectionReport"].HasValues)
                    {
                        JArray jsonDetectionReports = (JArray)item["detectionReports"]["detectionReport"];
                        detectionReport[] tmpDetectionReports = new detectionReport[jsonDetectionReports.Count];
                        detectResponse.detectionReports = tmpDetectionReports;
                        int idx = 0;
                        foreach (JToken jdetectionReport in jsonDetectionReports)
                        {
                            // Each element goes through unmarshall, so
                            // DetectionReportJsonConverter below reads it.
                            detectionReport tmpDetectionReport = unmarshall<detectionReport>(((JObject)jdetectionReport).ToString());
                            tmpDetectionReports[idx] = tmpDetectionReport;
                            idx += 1;
                        }
                    }
                }

                return detectResponse;
            }


            public override void WriteJson(JsonWriter writer, detectResponse value, JsonSerializer s)
            {
                JsonSerializer jsonserializer = new JsonSerializer();
                jsonserializer.Converters.Add(new StringEnumConverter());
                jsonserializer.Converters.Add(new IsoDateTimeConverter());
                jsonserializer.Converters.Add(new QNameJsonConverter());
                jsonserializer.NullValueHandling = NullValueHandling.Ignore;
                jsonserializer.MissingMemberHandling = MissingMemberHandling.Ignore;
                String str = null;
                using (StringWriter sw = new StringWriter())
                {
                    jsonserializer.Serialize(sw, value);
                    str = sw.ToString();
                }
                writer.WriteRawValue(JObject.Parse(str).ToString());
            }
        }

        /// <summary>
        /// Reads a detectionReport carrying a name plus either an analytic report or an error
        /// string in Item.
        /// </summary>
        public class DetectionReportJsonConverter : JsonConverter<detectionReport>
        {
            public override detectionReport ReadJson(JsonReader reader, Type objectType, detectionReport existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                detectionReport detectionReport = null;
                if (reader.TokenType == JsonToken.StartObject)
                {
                    JObject item = JObject.Load(reader);
                    detectionReport = new detectionReport();
                    if (item["name"] != null && item["name"].Type != JTokenType.Null)
                    {
                        detectionReport.name = (string)item["name"];
                    }
                    // The analytic report is read with the full settings through unmarshall.
                    if (item["analyticDetectionReport"] != null && item["analyticDetectionReport"].HasValues)
                    {
                        AnalyticDetectionReportType analyticDetectionReport = unmarshall<AnalyticDetectionReportType>(item["analyticDetectionReport"].ToString());                        
                        detectionReport.Item = analyticDetectionReport;
                    }
                    // The error check runs after the analytic check. If both keys are present the
                    // error string replaces the analytic report in Item.
                    if (item["error"] != null && item["error"].Type != JTokenType.Null)
                    {
                        detectionReport.Item = item["error"].ToString();
                    }

                    
                }

                return detectionReport;
            }


            public override void WriteJson(JsonWriter writer, detectionReport value, JsonSerializer s)
            {
                JsonSerializer jsonserializer = new JsonSerializer();
                jsonserializer.Converters.Add(new StringEnumConverter());
                jsonserializer.Converters.Add(new IsoDateTimeConverter());
                jsonserializer.Converters.Add(new QNameJsonConverter());
                jsonserializer.NullValueHandling = NullValueHandling.Ignore;
                jsonserializer.MissingMemberHandling = MissingMemberHandling.Ignore;
                String str = null;
                using (StringWriter sw = new StringWriter())
                {
                    jsonserializer.Serialize(sw, value);
                    str = sw.ToString();
                }
                writer.WriteRawValue(JObject.Parse(str).ToString());

            }
        }

        /// <summary>
        /// Reads a node by loading the object and delegating to convertJsonNode. Writes it with the
        /// default contract.
        /// </summary>
        public class NodeJsonConverter : JsonConverter<node>
        {
            public override node ReadJson(JsonReader reader, Type objectType, node existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                node node = null;
                if (reader.TokenType == JsonToken.StartObject)
                {
                    JObject item = JObject.Load(reader);
                    // A non-object token returns null without consuming anything through
                    // JObject.Load.
                    node = convertJsonNode(item);
                }

                return node;
            }


            /// <summary>
            /// Uses a separate serializer without NodeJsonConverter, as in the other writers.
            /// Nested edges and item views therefore use the default contract.
            /// </summary>
            public override void WriteJson(JsonWriter writer, node value, JsonSerializer s)
            {
                JsonSerializer jsonserializer = new JsonSerializer();
                jsonserializer.Converters.Add(new StringEnumConverter());
                jsonserializer.Converters.Add(new IsoDateTimeConverter());
                jsonserializer.Converters.Add(new QNameJsonConverter());
                jsonserializer.NullValueHandling = NullValueHandling.Ignore;
                jsonserializer.MissingMemberHandling = MissingMemberHandling.Ignore;
                String str = null;
                using (StringWriter sw = new StringWriter())
                {
                    jsonserializer.Serialize(sw, value);
                    str = sw.ToString();
                }
                writer.WriteRawValue(JObject.Parse(str).ToString());

            }

        }

        /// <summary>
        /// Builds a node by hand from a JObject. Each key is optional, and a missing or JSON-null
        /// key leaves its member at the default of new node(). Used by NodeJsonConverter and
        /// reachable from any unmarshall of a node.
        /// </summary>
        public static node convertJsonNode(JObject item)
        {
            node node = new node();
            if (item["id"] != null && item["id"].Type != JTokenType.Null)
            {
                node.id = (String)item["id"];
            }

            // "type" and each "extends" entry are strings in the "{namespace}name" form that
            // QNameUtil.parse reads.
            if (item["type"] != null && item["type"].Type != JTokenType.Null)
            {
                node.type = QNameUtil.parse((String)item["type"]);
            }

            if (item["extends"] != null && item["extends"].Type != JTokenType.Null)
            {
                JArray jsonQualifiedNames = (JArray)item["extends"];
                node.extends = new XmlQualifiedName[jsonQualifiedNames.Count];
                int idx = 0;
                foreach (JToken jsonQualifiedName in jsonQualifiedNames)
                {
                    String qnameValue = (String)jsonQualifiedName;
                    node.extends[idx] = QNameUtil.parse(qnameValue);
                    idx += 1;
                }

            }

            if (item["status"] != null && item["status"].Type != JTokenType.Null)
            {
                JArray jsonStatus = (JArray)item["status"];
                node.status = new statusType[jsonStatus.Count];
                int idx = 0;
                foreach (JToken jStatus in jsonStatus)
                {
                    String statusValue = (String)jStatus;
                    // Enum.Parse is case-sensitive here and throws on a name that statusType does
                    // not define. That exception leaves the whole node unread.
                    node.status[idx] = (statusType)Enum.Parse(typeof(statusType), statusValue);
                    idx += 1;
                }

            }

            if (item["property"] != null && item["property"].Type != JTokenType.Null)
            {
                JArray jsonProperties = (JArray)item["property"];
                node.property = new property[jsonProperties.Count];
                int idx = 0;
                // Properties, broken edges, modeling entries and geolocation entries must all be
                // JSON objects, because each loop variable is typed JObject.
                foreach (JObject prop in jsonProperties)
                {
                    node.property[idx] = convertJsonProperty(prop);
                    idx += 1;
                }

            }

            // Broken edges are nested as brokenEdges.brokenEdge. Each holds optional source and
            // target ids and an optional edge converted by convertJsonEdge.
            if (item["brokenEdges"] != null && item["brokenEdges"].Type != JTokenType.Null)
            {
                JObject jsonBrokenEdges = (JObject)item["brokenEdges"];
                if (jsonBrokenEdges["brokenEdge"] != null && jsonBrokenEdges["brokenEdge"].Type != JTokenType.Null)
                {
                    JArray jsonBrokenEdge = (JArray)jsonBrokenEdges["brokenEdge"];
                    node.brokenEdges = new nodeBrokenEdge[jsonBrokenEdge.Count];
                    int idx = 0;
                    foreach (JObject be in jsonBrokenEdge)
                    {
                        nodeBrokenEdge bk = new nodeBrokenEdge();
                        if (be["sourceId"] != null && be["sourceId"].Type != JTokenType.Null)
                        {
                            bk.sourceId = (String)be["sourceId"];
                        }
                        if (be["targetId"] != null && be["targetId"].Type != JTokenType.Null)
                        {
                            bk.targetId = (String)be["targetId"];
                        }
                        if (be["edge"] != null && be["edge"].Type != JTokenType.Null)
                        {
                            bk.edge = convertJsonEdge((JObject)be["edge"]);
                        }
                        node.brokenEdges[idx] = bk;
                        idx += 1;
                    }
                }
            }

            //PACKAGE MODELING
            if (item["modeling"] != null && item["modeling"].Type != JTokenType.Null)
            {
                // Modeling is read from modeling.itemView. Each entry becomes a nodePackage
                // through unmarshall with the full settings.
                JObject jsonModelings = (JObject)item["modeling"];
                if (jsonModelings["itemView"] != null && jsonModelings["itemView"].Type != JTokenType.Null)
                {
                    JArray jsonModeling = (JArray)jsonModelings["itemView"];                    
                    node.modeling = new nodePackage[jsonModeling.Count];
                    int idx = 0;
                    foreach (JObject jsonNodePackage in jsonModeling)
                    {
                        node.modeling[idx] = unmarshall<nodePackage>(jsonNodePackage.ToString());
                        idx += 1;
                    }
                }
            }

            //PACKAGE GEOLOC
            if (item["geolocation"] != null && item["geolocation"].Type != JTokenType.Null)
            {
                // Geolocation is read from geolocation.itemView. Each entry goes through
                // convertJsonGeoLocItemView, which swallows its own errors.
                JObject jsonGeoLoc = (JObject)item["geolocation"];
                if (jsonGeoLoc["itemView"] != null && jsonGeoLoc["itemView"].Type != JTokenType.Null)
                {
                    JArray jsonItemViews = (JArray)jsonGeoLoc["itemView"];
                    node.geolocation = new nodeItemView[jsonItemViews.Count];
                    int idx = 0;
                    foreach (JObject jsonItemView in jsonItemViews)
                    {
                        node.geolocation[idx] = convertJsonGeoLocItemView(jsonItemView);
                        idx += 1;
                    }
                }
            }

            // A plain string copy. It is not parsed further.
            if (item["specificExportPackage"] != null && item["specificExportPackage"].Type != JTokenType.Null)
            {
                node.specificExportPackage = (String)item["specificExportPackage"];
            }

            return node;
        }

        /// <summary>
        /// Builds an edge from a JObject with the same optional-key rule as convertJsonNode. A
        /// missing or null key leaves the default value.
        /// </summary>
        public static edge convertJsonEdge(JObject item)
        {
            edge edge = new edge();
            if (item["id"] != null && item["id"].Type != JTokenType.Null)
            {
                edge.id = (String)item["id"];
            }

            if (item["type"] != null && item["type"].Type != JTokenType.Null)
            {
                edge.type = QNameUtil.parse((String)item["type"]);
            }

            if (item["mode"] != null && item["mode"].Type != JTokenType.Null)
            {
                // mode must match a RelationModeType name exactly, or Enum.Parse throws.
                edge.mode = (RelationModeType)Enum.Parse(typeof(RelationModeType), (String)item["mode"]);
            }


            // source and target use ToString. A JSON string gives its text without quotes, while a
            // non-string token gives its JSON text.
            if (item["source"] != null && item["source"].Type != JTokenType.Null)
            {
                edge.source = item["source"].ToString();
            }

            if (item["target"] != null && item["target"].Type != JTokenType.Null)
            {
                edge.target = item["target"].ToString();
            }



            // Each property element must be an object and is read by convertJsonProperty.
            if (item["property"] != null && item["property"].Type != JTokenType.Null)
            {
                JArray jsonProperties = (JArray)item["property"];
                edge.property = new property[jsonProperties.Count];
                int idx = 0;
                foreach (JObject prop in jsonProperties)
                {
                    edge.property[idx] = convertJsonProperty(prop);
                    idx += 1;
                }
            }

            if (item["modeling"] != null && item["modeling"].Type != JTokenType.Null)
            {
                // Edge modeling entries come from modeling.itemView and become edgePackage values
                // through unmarshall.
                JObject jsonModelings = (JObject)item["modeling"];
                if (jsonModelings["itemView"] != null && jsonModelings["itemView"].Type != JTokenType.Null)
                {
                    JArray jsonItemViews = (JArray)jsonModelings["itemView"];
                    edge.modeling = new edgePackage[jsonItemViews.Count];
                    int idx = 0;
                    foreach (JObject jsonItemView in jsonItemViews)
                    {
                        edge.modeling[idx] = unmarshall<edgePackage>(jsonItemView.ToString());
                        idx += 1;
                    }
                }
            }

            if (item["specificExportPackage"] != null && item["specificExportPackage"].Type != JTokenType.Null)
            {
                edge.specificExportPackage = (String)item["specificExportPackage"];
            }

            return edge;
        }

        /// <summary>
        /// Copies name, value and bigValue from a property object. A missing or null key leaves
        /// that member unset.
        /// </summary>
        public static property convertJsonProperty(JObject prop)
        {
            property node_prop = new property();

            if (prop["name"] != null && prop["name"].Type != JTokenType.Null)
            {
                node_prop.name = (String)prop["name"];
            }
            if (prop["value"] != null && prop["value"].Type != JTokenType.Null)
            {
                node_prop.value = (String)prop["value"];
            }

            // bigValue uses ToString, not a string cast. A non-string value such as an object is
            // kept as its indented JSON text; a string gives its plain text.
            if (prop["bigValue"] != null && prop["bigValue"].Type != JTokenType.Null)
            {
                node_prop.bigValue = prop["bigValue"].ToString();
            }
            return node_prop;
        }



        /// <summary>
        /// Builds one nodeItemView from a JObject. It is used for geolocation entries and by
        /// NodeItemViewArrayJsonConverter.
        /// </summary>
        public static nodeItemView convertJsonGeoLocItemView(JObject iv)
        {
            nodeItemView graphItem = new nodeItemView();
            // viewId is read outside the try block. A missing key yields null here.
            graphItem.viewId = (string)iv["viewId"];
            // Any exception inside this block is reported on the console and the partly filled
            // item is still returned. For example, a redesign value that cannot convert to bool
            // leaves Item unset.
            try
            {
                if (iv.ContainsKey("redesign") && iv.GetValue("redesign").Type != JTokenType.Null)
                {
                    graphItem.redesign = (bool)iv["redesign"];
                }
                // The first non-empty key among point, polyline, area and predefinedShape, checked
                // in that order, decides the type of Item. An empty object such as "point":{}
                // counts as absent and falls through to the next key.
                if (iv.ContainsKey("point") && iv.GetValue("point").HasValues)
                {
                    point point = unmarshall<point>(((JObject)iv["point"]).ToString());
                    graphItem.Item = point;
                }
                else
                {
                    if (iv.ContainsKey("polyline") && iv.GetValue("polyline").HasValues)
                    {
                        nodeItemViewPolyline nodeItemPolyline = unmarshall<nodeItemViewPolyline>(((JObject)iv["polyline"]).ToString());
                        graphItem.Item = nodeItemPolyline;
                    }
                    else
                    {
                        if (iv.ContainsKey("area") && iv.GetValue("area").HasValues)
                        {
                            nodeItemViewArea nodeItemArea = unmarshall<nodeItemViewArea>(((JObject)iv["area"]).ToString());
                            graphItem.Item = nodeItemArea;
                        }
                        else
                        {
                            if (iv.ContainsKey("predefinedShape") && iv.GetValue("predefinedShape").HasValues)
                            {
                                nodeItemViewPredefinedShape nodeItemViewPredefinedShape = unmarshall<nodeItemViewPredefinedShape>(((JObject)iv["predefinedShape"]).ToString());
                                graphItem.Item = nodeItemViewPredefinedShape;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is printed. The caller cannot tell that this item view is
                // incomplete.
                Console.WriteLine("Warning!!! " + e.Message);
            }
            return graphItem;
        }
        //Exchange JSON converter
        public class ExchangeJsonConverter : JsonConverter<exchange>
        {
            /// <summary>
            /// Reads an exchange field by field. A missing or JSON-null key leaves the member at
            /// the default of new exchange().
            /// </summary>
            public override exchange ReadJson(JsonReader reader, Type objectType, exchange existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                exchange exchange = null;
                if (reader.TokenType == JsonToken.StartObject)
                {
                    JObject item = JObject.Load(reader);
                    exchange = new exchange();
                    // Plain string members are copied directly. processQName goes through
                    // QNameUtil.parse.
                    if (item["id"] != null && item["id"].Type != JTokenType.Null)
                    {
                        exchange.id = (String)item["id"];
                    }
                    if (item["exchangeId"] != null && item["exchangeId"].Type != JTokenType.Null)
                    {
                        exchange.exchangeId = (String)item["exchangeId"];
                    }
                    if (item["processInstanceId"] != null && item["processInstanceId"].Type != JTokenType.Null)
                    {
                        exchange.processInstanceId = (String)item["processInstanceId"];
                    }
                    if (item["processQName"] != null && item["processQName"].Type != JTokenType.Null)
                    {
                        exchange.processQName = QNameUtil.parse((String)item["processQName"]);
                    }
                    if (item["collaborationName"] != null && item["collaborationName"].Type != JTokenType.Null)
                    {
                        exchange.collaborationName = (String)item["collaborationName"];
                    }
                    if (item["knowledgeSpaceName"] != null && item["knowledgeSpaceName"].Type != JTokenType.Null)
                    {
                        exchange.knowledgeSpaceName = (String)item["knowledgeSpaceName"];
                    }
                    //Corrige bug bonita
                    if (item["endpoint"] != null && item["endpoint"].Type != JTokenType.Null)
                    {
                        // This runs after the knowledgeSpaceName check, so when both keys are
                        // present the "endpoint" value is the one kept.
                        exchange.knowledgeSpaceName = (String)item["endpoint"];
                    }
                    if (item["taskName"] != null && item["taskName"].Type != JTokenType.Null)
                    {
                        exchange.taskName = (String)item["taskName"];
                    }
                    if (item["taskId"] != null && item["taskId"].Type != JTokenType.Null)
                    {
                        exchange.taskId = (String)item["taskId"];
                    }
                    if (item["processStatus"] != null && item["processStatus"].Type != JTokenType.Null)
                    {
                        exchange.processStatus = (ProcessStatusType)Enum.Parse(typeof(ProcessStatusType), item["processStatus"].ToString());
                    }
                    if (item["address"] != null && item["address"].Type != JTokenType.Null)
                    {
                        exchange.address = (String)item["address"];
                    }
                    if (item["pattern"] != null && item["pattern"].Type != JTokenType.Null)
                    {
                        exchange.pattern = (PatternType)Enum.Parse(typeof(PatternType), item["pattern"].ToString());
                    }
                    // A Date token, such as an ISO string the reader already parsed, is used as
                    // is. Any other non-null token is read as milliseconds since the Unix epoch
                    // and converted to local time. For example, 86400000 becomes one day after the
                    // epoch in UTC, shifted to the local zone.
                    if (item["startDate"] != null && item["startDate"].Type == JTokenType.Date)
                    {
                        exchange.startDate = (DateTime)item["startDate"];
                    }
                    else if (item["startDate"] != null && item["startDate"].Type != JTokenType.Null)
                    {
                        // The long cast throws for a value that is neither numeric nor convertible
                        // to a number.
                        long milliseconds = (long)item["startDate"];
                        DateTime time = DateTime.UnixEpoch.AddMilliseconds(milliseconds).ToLocalTime();
                        exchange.startDate = time;
                    }
                    if (item["endDate"] != null && item["endDate"].Type == JTokenType.Date)
                    {
                        exchange.endDate = (DateTime)item["endDate"];
                    }
                    else if (item["endDate"] != null && item["endDate"].Type != JTokenType.Null)
                    {
                        long milliseconds = (long)item["endDate"];
                        DateTime time = DateTime.UnixEpoch.AddMilliseconds(milliseconds).ToLocalTime();
                        exchange.endDate = time;
                    }
                    if (item["in"] != null && item["in"].Type != JTokenType.Null)
                    {
                        exchange.@in = (String)item["in"];
                    }
                    // "out" and "fault" share Item, and ItemElementName records which one it came
                    // from. fault is checked last, so it replaces out when both are present.
                    if (item["out"] != null && item["out"].Type != JTokenType.Null)
                    {
                        exchange.Item = (String)item["out"];
                        exchange.ItemElementName = ItemChoiceType5.@out;
                    }
                    if (item["fault"] != null && item["fault"].Type != JTokenType.Null)
                    {
                        exchange.Item = (String)item["fault"];
                        exchange.ItemElementName = ItemChoiceType5.fault;
                    }
                }

                return exchange;
            }


            /// <summary>
            /// Writes an exchange through the default contract on a separate serializer, so this
            /// converter is not re-entered. Dates are written as ISO text, not as epoch
            /// milliseconds.
            /// </summary>
            public override void WriteJson(JsonWriter writer, exchange value, JsonSerializer s)
            {
                JsonSerializer jsonserializer = new JsonSerializer();
                jsonserializer.Converters.Add(new StringEnumConverter());
                jsonserializer.Converters.Add(new IsoDateTimeConverter());
                jsonserializer.Converters.Add(new QNameJsonConverter());
                jsonserializer.NullValueHandling = NullValueHandling.Ignore;
                jsonserializer.MissingMemberHandling = MissingMemberHandling.Ignore;
                String str = null;
                using (StringWriter sw = new StringWriter())
                {
                    jsonserializer.Serialize(sw, value);
                    str = sw.ToString();
                }
                writer.WriteRawValue(JObject.Parse(str).ToString());
            }
        }
    }
}
