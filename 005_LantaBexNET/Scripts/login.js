// A sign-in form (data-salted-login) sends NenoSiri = MD5(MD5(password) + Salt), the Salt made by the server for this
// page; the password field has no name, so the password itself is never sent.
document.addEventListener("DOMContentLoaded", function () {
    var forms = document.querySelectorAll("form[data-salted-login]");
    for (var i = 0; i < forms.length; i++) {
        forms[i].addEventListener("submit", function () {
            var password = this.querySelector("input[type=password]").value;
            this.querySelector("input[name=NenoSiri]").value = password ? md5(md5(password) + this.querySelector("input[name=Salt]").value) : "";
        });
    }
});
