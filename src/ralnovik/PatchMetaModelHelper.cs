/*
 * Prepares parsed JSON for deserialization into domain and meta-model types by editing the JObject
 * tree in place. Selected keys get null values, and missing or empty boolean flags on
 * meta-properties become false. The domain method walks each package down to its meta-model, and
 * the meta-model method walks concepts and relations down to each meta-property. Each level is
 * unmarshalled after its children are patched, and because the edits land on shared tokens, the
 * outer unmarshall sees every inner patch.
 */
using fr_ixvitor_evremex_model;
using belsaza;
using Newtonsoft.Json.Linq;

namespace ralnovik
{
    public class PatchMetaModelHelper
    {
        public static effectiveDomain convertAndPatchEffectiveDomain (JObject effDomainJson)
        {
            // A missing "effectivePackage" key gives null here and the loop is skipped; an entry
            // that is not a JSON object fails the cast in the foreach.
            JArray efppackages = (JArray)effDomainJson.GetValue("effectivePackage");
            if (efppackages != null)
            {
                foreach (JObject effectivePackageJson in efppackages.Children())
                {
                    // Assigning null through the indexer stores a JSON null under the key instead
                    // of removing it, so the key stays present in the serialized text.
                    effectivePackageJson["rules"] = null;
                    effectivePackageJson["modeling"] = null;
                    // Each package must hold effectiveMetaModelOfPackage.effectiveMetaModel as
                    // nested objects, or the chained casts reach a null and throw; the call edits
                    // that object inside this package, so the domain unmarshall below sees it
                    // patched.
                    convertAndPatchEffectiveMetaModel((JObject)((JObject)effectivePackageJson.GetValue("effectiveMetaModelOfPackage")).GetValue("effectiveMetaModel"));
                    JSONMarshaller.unmarshall<effectivePackage>(effectivePackageJson.ToString());
                }
            }

            JObject globaleffmm = (JObject)effDomainJson.GetValue("globalEffectiveMetaModel");
            if (globaleffmm != null)
            {
                convertAndPatchEffectiveMetaModel((JObject)globaleffmm.GetValue("effectiveMetaModel"));
            }

            // Serializes the whole edited tree, so package and global meta-model patches all reach
            // the result.
            effectiveDomain effectiveDomain = JSONMarshaller.unmarshall<effectiveDomain>(effDomainJson.ToString());
            return effectiveDomain;
        }

        public static effectiveMetaModel convertAndPatchEffectiveMetaModel (JObject effectiveMetaModelJson)
        {
            JArray effectiveConcepts = (JArray)effectiveMetaModelJson.GetValue("effectiveConcept");
            if (effectiveConcepts != null)
            {
                foreach (JObject effectiveConceptType in effectiveConcepts.Children())
                {
                    effectiveConceptType["brokenRelations"] = null;
                    JArray metaProps = (JArray)effectiveConceptType.GetValue("metaProperty");
                    if (metaProps != null)
                    {
                        foreach (JToken metaProp in metaProps.Children())
                        {
                            // Meta-properties are patched before the concept is unmarshalled
                            // below, so that call sees the defaulted flags.
                            convertAndPatchMetaProperty((JObject)metaProp);
                        }
                    }
                    JSONMarshaller.unmarshall<EffectiveConceptType>(effectiveConceptType.ToString());
                }
            }

            JArray relations = (JArray)effectiveMetaModelJson.GetValue("relation");
            if (relations != null)
            {
                foreach (JObject relation in relations.Children())
                {
                    relation["modeling"] = null;
                    JArray metaProps = (JArray)relation.GetValue("metaProperty");
                    if (metaProps != null)
                    {
                        foreach (JToken metaProp in metaProps.Children())
                        {
                            convertAndPatchMetaProperty((JObject)metaProp);
                        }
                    }
                    JSONMarshaller.unmarshall<fr_ixvitor_evremex_model.relation>(relation.ToString());
                }
            }

            effectiveMetaModelJson["rules"] = null;
            
            effectiveMetaModel effectiveMetaModel = JSONMarshaller.unmarshall<effectiveMetaModel>(effectiveMetaModelJson.ToString());
            return effectiveMetaModel;
        }

        public static metaProperty convertAndPatchMetaProperty(JObject metaPropertyJson)
        {
            string type = metaPropertyJson.GetValue("type").ToString();
            // A flag counts as missing when the key is absent or its string form is empty, which
            // covers an empty string and a JSON null: {"required": ""} becomes {"required":
            // false}, while {"required": true} is kept. The next three flags follow the same rule.
            if (metaPropertyJson.GetValue("readonly") == null
                || metaPropertyJson.GetValue("readonly").ToString().Length == 0)
            {
                metaPropertyJson["readonly"] = false;
            }

            if (metaPropertyJson.GetValue("required") == null
                || metaPropertyJson.GetValue("required").ToString().Length == 0)
            {
                metaPropertyJson["required"] = false;
            }

            if (metaPropertyJson.GetValue("showName") == null
                || metaPropertyJson.GetValue("showName").ToString().Length == 0)
            {
                metaPropertyJson["showName"] = false;
            }

            if (metaPropertyJson.GetValue("isImpactable") == null
                || metaPropertyJson.GetValue("isImpactable").ToString().Length == 0)
            {
                metaPropertyJson["isImpactable"] = false;
            }

            metaPropertyJson["buttons"] = null;

            metaProperty metaProperty = JSONMarshaller.unmarshall<metaProperty>(metaPropertyJson.ToString());

            return metaProperty;
        }
    }
}
