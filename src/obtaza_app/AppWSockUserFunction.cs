/*
 * WSockFunction base that carries the AppUser its messages belong to, set through affectUser; the
 * method name path is passed straight to the base.
 */
using fr_ixvitor_gind_websocket;
using ralnovik_websocket;
using System;

namespace obtaza_app
{
    public abstract class AppWSockUserFunction : WSockFunction
    {
        public AppUser user { get; set; }

        protected AppWSockUserFunction(String methodNamePath) : base(methodNamePath) { }

        public void affectUser(AppUser user)
        {
            this.user = user;
        }
    }
}
