-- Who the web tests sign in as, on the started site's database: a member with a web password (memberpass), a staff
-- user with an e-mail address through that member (webteller), a payroll user (payclerk, paypass) and mail settings.
SET FOREIGN_KEY_CHECKS=0;
DELETE FROM Main.WebLoginOTP WHERE EmployerCode='E5';
DELETE FROM Main.UManUsers WHERE UserName='webteller';
DELETE FROM Main.MembersMasterFile WHERE MemberNo='M500';
DELETE FROM Payroll.UManUsers WHERE UserName IN ('payclerk','payoff');
SET FOREIGN_KEY_CHECKS=1;
INSERT IGNORE INTO Main.Employer(EmployerCode,EmployerName) VALUES('E5','Ministry Of Health');
INSERT INTO Main.MembersMasterFile(MemberNo,EmployerCode,PayrollNo,Surname,OtherNames,IDNumber,BranchCode,PhoneNo,EMailAddress,WebPassword,WebPasswordChangeRequiered) VALUES
 ('M500','E5','P500','Wanjiru','Mary','55500500','001','0722500500','mary@lantabex.test',MD5('memberpass'),'N');
INSERT INTO Main.UManUsers(ModuleName,UserName,UserFullNames,UserPassword,UserStatus,BranchCode,MemberNo,DateModified) VALUES
 ('BOSA','webteller','Mary Wanjiru',MD5('tellerpass'),'true','001','M500',CURRENT_DATE);
INSERT INTO Payroll.UManUsers(UserName,UserPassword,UserStatus) VALUES('payclerk',MD5('paypass'),'true'),('payoff',MD5('paypass'),'false');
INSERT INTO Main.SMTPSettings(SMTPServer,SMTPPort,SenderEmail,DisplayName) SELECT '127.0.0.1',2525,'sacco@lantabex.test','LantaBex SACCO' FROM DUAL
 WHERE NOT EXISTS (SELECT 1 FROM Main.SMTPSettings);
