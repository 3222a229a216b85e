/*
 * Describes a process deduction strategy that orders objectives. It names a server-side deduction
 * class and the collaborative domain, and turns the given objective nodes into a single JSON
 * input.
 */
using belsaza;
using fr_ixvitor_evremex_model;
using ralnovik;
using Newtonsoft.Json.Linq;

namespace obtaza
{
    // Implémenation spécifique pour les stratégies de satisfaction
    public class SatisfactionStrategy : ProcessStrategy
    {
        public node[] objectives_order { get; }
        public SatisfactionStrategy(node[] objectives_order)
        {
            this.objectives_order = objectives_order;
        }

        public string getName()
        {
            return "Satisfaction Strategy Process Deduction";
        }

        public processGeneratorInstance getProcessGeneratorInstance()
        {
            var result = new processGeneratorInstance()
            {
                name = getName(),
                @class = "fr.ixvitor.gind.workflow.deduction.SatisfactionStrategyDeduction",
                favorite_domains = "collaborative"
            };

            return result;
        }

        /// <summary>
        /// Returns exactly one property, objectivesOrder, whose value is a JSON array of copies of
        /// the objectives in the given order. Each copy keeps only the id, the type and a single
        /// name property. A null objectives_order throws.
        /// </summary>
        public property[] getSpecificInputs()
        {
            var inputs = new property[1];

            var choicesJArray = new JArray();
            foreach (node n in this.objectives_order)
            {
                node newNode = new node
                {
                    id = n.id,
                    type = n.type,
                    property = new property[] { new property { name = "name", value = PropertyUtil.findPropertyByName("name", n.property, true).value } }

                };
                // Marshalling then parsing nests each node as a JSON object in the array rather
                // than as a string.
                choicesJArray.Add(JObject.Parse(JSONMarshaller.marshall<node>(newNode)));
            }
            var objectivesOrder = new property
            {
                name = "objectivesOrder",
                value = choicesJArray.ToString()
            };
            inputs[0] = objectivesOrder;
            return inputs;
        }
    }
}
