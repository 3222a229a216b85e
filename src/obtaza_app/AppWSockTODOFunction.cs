using fr_ixvitor_evremex_model;
using fr_ixvitor_gind_websocket;
using belsaza;
using Newtonsoft.Json.Linq;
using System;

namespace obtaza_app
{
    public abstract class AppWSockTODOFunction : AppWSockUserFunction
    {

        public abstract void onReceiveTask(AppTask newTask);

        protected AppWSockTODOFunction() : base("toDo") { }

        public override void Run(message message)
        {

            // Three nested layers: the content's getResult field, that object's jsonResult string,
            // and the event field of that string.
            String todoStr = JObject.Parse(JSONMarshaller
                                                .unmarshall<getResult>(JObject.Parse(message.content)["getResult"].ToString()).jsonResult)
                                                ["event"].ToString();

            String strTodo = JObject.Parse(todoStr)[this.MethodNamePath].ToString();

            toDo todo = JSONMarshaller.unmarshall<toDo>(strTodo);


            // A missing or different userId throws before the to-do list is touched.
            if (todo.userId == null)
            {
                throw new Exception("No userId on toDo");
            }

            if (!todo.userId.Equals(user.getId()))
            {
                throw new Exception("Internal Error: this task not correspond to userid");
            }


            if (todo.task != null)
            {
                AppTask appTask = new AppTask(todo.task, user);
                user.addOrReplaceInTodoList(appTask);

                onReceiveTask(appTask);
            }
        }

    }
}
