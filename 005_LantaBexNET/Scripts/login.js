// A sign-in form (data-salted-login) sends NenoSiri = MD5(MD5(password) + Salt), the Salt made by the server for this
// page; the password field has no name, so the password itself is never sent.
document.addEventListener("DOMContentLoaded", function () {
    var forms = document.querySelectorAll("form[data-salted-login]");
    for (var i = 0; i < forms.length; i++) {
        forms[i].addEventListener("submit", function () {
            var password = this.querySelector("input[type=password]").value;
            this.querySelector("input[name=NenoSiri]").value = password ? md5(md5(password) + this.querySelector("input[name=Salt]").value) : "";
            // a new password is sent as its MD5, the form the database keeps
            var hashed = this.querySelectorAll("input[data-md5-of]");
            for (var j = 0; j < hashed.length; j++) {
                hashed[j].value = md5(document.getElementById(hashed[j].getAttribute("data-md5-of")).value);
            }
        });
    }
});
