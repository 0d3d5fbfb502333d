/*
 * Queues upload and download jobs as entries in the updown5 table and runs them on background
 * threads driven by a timer. addWork serialises queueing under a lock. addWork2 either re-queues a
 * matching entry or stores a new one with st "1", then calls run, which starts the timer once.
 * Each tick with spare capacity takes the first st "1" entry, marks it "5" and starts a worker
 * thread. The worker transfers the file in chunks, records progress through tdmake, and ends with
 * st "3" on a hash match or "43" on failure.
 */
namespace belmeza.client{using System;
//------------------------------------------------------------‐
public class updown23{public static int isRun=0;
public static int threadMX=3;
public static int threadC=0;
public static int threadRC=0;
static object lo=new object();
static string staticG;
static  System.Threading.Timer timer;
static bool timerruns=false;

//------------------------------------------------------------‐
public static string addWork(string g){string r="";
// addWork2 reads the table, edits it and saves it back, so the lock keeps concurrent callers from
// overwriting each other's saves.
lock(lo){r=addWork2(g);}
return r;}

public static string addWork2(string g){string a=TextStore.w("`22tb`dbupdown5`");
string[]aa=a.Split('^');
string i,ph,ty,sv,s,sp,ty2;
     int tm=RecordFields.IntTime();
sv=TextStore.Gt3(g,"ph");
sp=TextStore.Gt3(g,"sp");
ty2=TextStore.Gt3(g,"ty");

int i2=0;
while(i2<aa.Length){
  ty=TextStore.Gt3(aa[i2],"ty");
  ph=TextStore.Gt3(aa[i2],"ph");
  s=TextStore.Gt3(aa[i2],"sp");

// An entry with the same ty, ph and sp is reused instead of duplicated. If its st is not "1", it
// is set back to "1" so the timer picks it up again.
if(ty==ty2 && ph==sv && s==sp){
if(TextStore.Gt3(aa[i2],"st")!="1"){
tdmake(TextStore.Gt3(aa[i2],"@i"),"st1");
}

run();

return "`xx1";}

i2++;}

g=TextStore.m("`22make`vv@d"+tm,g);


string sx="";
int i5=0;
// Pruning: entries without @d are dropped. Types 1 and 2 are kept only while tm < tb+1440 (tb=1000
// is kept at tm=2439 and dropped at 2440). All other types are kept. sx starts with '^', so aa[0]
// is empty after the split.
while(i5<aa.Length){
    i=RecordFields.Gt3(aa[i5],"@d");
if(i==""){
    }
else{
  int tb=int.Parse(i);
    ty=TextStore.Gt3(aa[i5],"ty");
if(ty=="1" || ty=="2"){
    if(tm < tb+1440)
        sx=sx+"^"+aa[i5];
    }
    else sx=sx+"^"+aa[i5];
}
i5++;}

aa=sx.Split('^');

int iv=1001;
// For types 1 and 2, the new id is one more than the largest id of at least four characters, with
// a floor of 1001, so the first id is 1002.
if(ty2=="1" || ty2=="2"){
//find @IV for UPLOAD:
i5=0;
while(i5<aa.Length){
    i=TextStore.Gt3(aa[i5],"@i");
  if(i.Length<4){
    }
else{
  int iv1=int.Parse(i);
    if(iv1>iv)iv=iv1;}

i5++;}

i5=0;
while(i5<aa.Length){
    i=TextStore.Gt3(g,"@i");
  if(i.Length<3){
    }
else{
  int iv1=int.Parse(i);
    if(iv1>iv)iv=iv1;}

i5++;}

    iv++;
    sx=sx+"^`@i"+iv+"`st1`"+g;
    // Concatenating pieces that already end or start with '`' can leave doubled backticks, which
    // are collapsed here.
    sx=sx.Replace("``","`");
TextStore.w("`22tbsave`dbupdown5`"+sx);

run();

return "`xx1";}

//find a slot:
string slot="";
i5=0;
while(i5<aa.Length){
    i=TextStore.Gt3(aa[i5],"@i");
  if(i==""||i.Length>3){
    }
else{
    ty=RecordFields.Gt3(aa[i5],"@d");
    if(ty==""){i5++;continue;}
    int j=int.Parse(ty);
    if(tm > j+2880){
      slot=i;
      break;}
}
i5++;}

if(slot==""){
i5=1;
while(i5<200){
  if(sx.IndexOf("`@i"+i5+"`")!=-1){i5++;continue;}
  slot=i5.ToString();
break;
}
}

if(slot==""){
    int minimum=int.MaxValue;
i5=0;
while(i5<aa.Length){
    i=TextStore.Gt3(aa[i5],"@i");
  if(i==""||i.Length>3){
    }
else{
    ty=TextStore.Gt3(aa[i5],"st");
    if(ty=="1"||ty=="5"){i5++;continue;}
    ty=RecordFields.Gt3(aa[i5],"@d");
    if(ty==""){i5++;continue;}
    int j=int.Parse(ty);
    if(j<minimum){
     minimum=j;
     slot=i;
    }
}
i5++;}

}

// With no slot available, nothing is saved and the timer is not started.
if(slot==""){return "`xx2";}
else{
sx=TextStore.m("`22save`ss@i"+slot+"^`@i"+slot+"`st1`"+g,sx);
TextStore.w("`22tbsave`dbupdown5`"+sx);

run();

return "`xx1";}
}
//------------------------------------------------------------‐

public static void run(){startTimer();

}

//------------------------------------------------------------‐
static void newupdown(string p){threadC++;
staticG=p;
System.Threading.Thread t;
string ty=TextStore.Gt3(p,"ty");
// Only ty "1" uploads; every other type, including "2", downloads.
if(ty=="1"){t=new System.Threading.Thread(()=>{upload();threadC--;});}
else {t=new System.Threading.Thread(()=>{download();threadC--;});}
t.Start();
}

//------------------------------------------------------------‐
static void upload(){string g=staticG;
    string sp=TextStore.Gt3(g,"sp");
    string i=TextStore.Gt3(g,"@i");
    string sv=TextStore.Gt3(g,"sv");
    if(sv=="")sv=AppState.netAddress;
tdmake(i,"st5");
System.Net.WebClient wc=new System.Net.WebClient();
string m="`11file`22updown23md5`ph"+sp;
string fn=RecordFields.filepath(TextStore.Gt3(g,"ph"));
string s1="",hs;
byte[]b3;
try{b3=System.IO.File.ReadAllBytes(fn);
    hs=FileHasher.filehash(fn);}
catch(Exception ex){tdmake(i,"st43");
    tdmake(i,"es"+ex.Message);

    return;}

// A failed hash query leaves s1 empty, and the upload goes ahead.
try{s1=wc.DownloadString(sv+m);}
catch{}
if(TextStore.Gt3(s1,"hs")==hs){tdmake(i,"st3");return;}
tdmake(i,"si"+b3.Length);

// The file is sent in 500000-byte chunks with the offset under dc. For example, 1200000 bytes go
// as 500000, 500000 and 200000 at offsets 0, 500000 and 1000000.
int up2=0,up1=500000;
try{do{int n=System.Math.Min(up1,b3.Length-up2);
    byte[]b4=new byte[n];
    System.Array.Copy(b3,up2,b4,0,n);
    wc.UploadData(sv+"`11file`22updown23write`ph"+sp+"`dc"+up2,b4);
    up2+=n;
    tdmake(i,"dc"+up2);
    }while(up2<b3.Length);

s1=wc.DownloadString(sv+m);}
catch(Exception ex){tdmake(i,"st43");
    tdmake(i,"es"+ex.Message);

    return;}

// After sending, the server's hash must equal the local file's hash, otherwise the job is marked
// "43".
if(TextStore.Gt3(s1,"hs")!=hs){tdmake(i,"st43");
    tdmake(i,"esmd5 "+TextStore.Gt3(s1,"hs"));
return;}
tdmake(i,"st3");
}

//------------------------------------------------------------‐
static void tdmake(string i,string vv){
TextStore.w("`22tdmake`dbupdown5`@i"+i+"`vv"+vv);
}
//------------------------------------------------------------‐
static void download(){string g=staticG;
    string sp=TextStore.Gt3(g,"sp");
    string i=TextStore.Gt3(g,"@i");
    string sv=TextStore.Gt3(g,"sv");
    if(sv=="")sv=AppState.netAddress;
tdmake(i,"st5");
System.Net.WebClient wc=new System.Net.WebClient();
string m="`11file`22updown23md5`ph"+sp;
string fn=RecordFields.filepath(TextStore.Gt3(g,"ph"));
System.IO.FileInfo fi=new System.IO.FileInfo(fn);
string s1="";
double tsize;
// A failed request or an unparsable si marks the job "43" before any file is touched.
try{s1=wc.DownloadString(sv+m);
tsize=double.Parse(TextStore.Gt3(s1,"si"));}
catch(Exception ex){tdmake(i,"st43");
    tdmake(i,"es"+ex.Message);

    return;}

string s3=TextStore.Gt3(s1,"hs");
tdmake(i,"si"+tsize);

// An existing local file whose hash equals the server's counts as done without downloading.
if(fi.Exists){
    if(FileHasher.filehash(fi.FullName)==s3){tdmake(i,"st3");return;}}

else if(!fi.Directory.Exists){fi.Directory.Create();}

  // Data goes to a temporary file named by the job id and replaces the target only after the hash
  // check.
  System.IO.FileInfo fi2=new System.IO.FileInfo(AppState.path+"5b/updown/"+i+".tmp");
  if(!fi2.Directory.Exists){fi2.Directory.Create();}

double down2=0,down1=200000;
double sp1,sp2;
           System.DateTime dt1,dt2;
byte[]b3=new byte[0];

           System.IO.FileStream fil;
try{fil=fi2.Create();
    }
catch(Exception ex){tdmake(i,"st43");
    tdmake(i,"es"+ex.Message);

    return;}
    
   // The first chunk is 200000 bytes, cut down to the remaining size for small files.
   if(down1+down2>tsize)down1=tsize-down2;

while(true){dt1=System.DateTime.Now;
fn="`11file`22updown23read`ph"+sp+"`dc"+down2+"`dl"+down1;
bool failed=false;
try{b3=wc.DownloadData(sv+fn);}
catch{failed=true;}

 // A failed or short chunk is retried up to six times, one second apart, before the job is marked
 // "43".
 for(int i5=0;i5<6;i5++){
if(!failed && b3.Length==down1)break;
  //wait 1 second
  System.Threading.Thread.Sleep(1000);

try{failed=false;
    b3=wc.DownloadData(sv+fn);}
catch{failed=true;}

}

if(failed){tdmake(i,"st43");
    fil.Close();
return;
}

if(b3.Length!=down1){tdmake(i,"st43");
    fil.Close();
return;}

fil.Write(b3,0,(int)down1);
    down2+=down1;
if(down2>=tsize){
    break;}
    
dt2=System.DateTime.Now;
  sp1=(dt2-dt1).TotalSeconds;
  // The next chunk aims at three seconds at the measured rate, with a floor of 500000 bytes. For
  // example, 200000 bytes in 0.5 s gives 1200000, and in 2 s gives 300000, which is raised to
  // 500000.
  sp2=down1*3.0/sp1;
  down1=System.Math.Round(sp2);
  if(down1<500000.0)down1=500000.0;
  if(down1+down2>tsize)down1=tsize-down2;
tdmake(i,"dc"+down2);

}

fil.Close();

// When the server gave no hash, the check is skipped.
if(s3!="" && FileHasher.filehash(fi2.FullName)!=s3){tdmake(i,"st43");
    try{fi2.Delete();}
    catch{}
return;}

if(fi.Directory.Exists)fi.Delete();
else if(!fi.Exists)fi.Directory.Create();

fi2.MoveTo(fi.FullName);
tdmake(i,"st3");
}


//------------------------------------------------------------‐
static void startTimer(){if(timerruns)return;
timerruns=true;
// The first tick comes after 2100 ms and later ticks every 6000 ms. timerruns keeps a second timer
// from starting.
timer=new  System.Threading.Timer(timerun,null,2100,6000);}

//------------------------------------------------------------‐
static void timerun(object stateInfo){
    if(!(threadC<threadMX)) return;
  // threadRC counts consecutive ticks with no worker running. After 101 such ticks the timer
  // stops, and the next run call starts it again.
  if(threadC==0)threadRC++;
  else threadRC=0;
  if(threadRC>100){
      timer.Dispose();
      timerruns=false;
  return;
}
      
string a=TextStore.w("`22tr`dbupdown5`");
string[]aa=a.Split('^');
string i,st;
int i5=0;
while(i5<aa.Length){
    i=TextStore.Gt3(aa[i5],"@i");
    st=TextStore.Gt3(aa[i5],"st");
  if(i==""||st!="1")
{
  i5++;continue;
}
  // Marking the entry "5" before starting the thread keeps later ticks from starting it twice.
  // Each tick starts at most one job.
  tdmake(i,"st5");
    newupdown(aa[i5]);
    

break;
}
}
//------------------------------------------------------------‐

//------------------------------------------------------------‐
}//------------------------------------------------------------‐
} //namespace
